/// <summary>
/// Stores a spawn destination for its ZombieBehavior and notifies it when spawning starts and ends;
/// Start sets the destination before notifying, and End stays silent once the game mode is
/// finished.
/// </summary>
public class SpawnedByFatso
{
    ZombieBehavior zombie;
    public UnityEngine.Vector3 spawnDestination;

    public SpawnedByFatso(ZombieBehavior source)
    {
        zombie = source;
    }

    public void Clear()
    {
        spawnDestination = UnityEngine.Vector3.zero;
    }

    public void Start(UnityEngine.Vector3 startPos)
    {
        spawnDestination = startPos;
        zombie.FsmCallStartFatsoSpawn();
    }

    public void End()
    {
        if (!Norvitia.Globals.sp.currentGameMode.isFinished)
        {
            zombie.FsmCallSpawnedZombieReady();
        }
    }
}
