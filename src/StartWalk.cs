/// <summary>
/// Holds the parameters of one walk for its ZombieBehavior and can save and restore them under a
/// key prefix. SetVariables fills the time range, type and destination. Start then rolls moveTime
/// within that range, turns on train collision for the listed types and notifies the zombie.
/// ZombieDied tells the zombie the walk ended and turns train collision off.
/// </summary>
public class StartWalk
{
    ZombieBehavior zombie;

    public StartWalk(ZombieBehavior source)
    {
        zombie = source;
    }

    public UnityEngine.Vector3 destination { get; set; }

    public float moveTime { get; set; }

    public int minWalkTime { get; set; }

    public int maxWalkTime { get; set; }

    public ZombieBehavior.ZombieType type { get; set; }

    /// <summary>
    /// Each value is stored under the given key plus a field suffix, so Load must be given the same
    /// key to read the same walk back.
    /// </summary>
    public void Save(Norvitia.NorvitiaSave save, string key)
    {
        save.SetVector3(key + ".destination", destination);
        save.SetFloat(key + ".moveTime", moveTime, true);
        save.SetInt(key + ".minWalkTime", minWalkTime, true);
        save.SetInt(key + ".maxWalkTime", maxWalkTime, true);
        save.SetInt(key + ".type", (int)type, true);
    }

    public void Load(Norvitia.NorvitiaSave save, string key)
    {
        destination = save.GetVector3(key + ".destination");
        moveTime = save.GetFloat(key + ".moveTime", 0f, false, true);
        minWalkTime = save.GetInt(key + ".minWalkTime", 0, false, true, false);
        maxWalkTime = save.GetInt(key + ".maxWalkTime", 0, false, true, false);
        type = (ZombieBehavior.ZombieType)save.GetInt(key + ".type", 0, false, true, false);
    }

    /// <summary>
    /// type is left unchanged here, so a cleared walk keeps its last zombie type.
    /// </summary>
    public void Clear()
    {
        destination = UnityEngine.Vector3.zero;
        moveTime = 0;
        minWalkTime = 0;
        maxWalkTime = 0;
    }

    public void SetVariables(int minTime, int maxTime, ZombieBehavior.ZombieType t, UnityEngine.Vector3 dest)
    {
        minWalkTime = minTime;
        maxWalkTime = maxTime;
        type = t;
        destination = dest;
    }

    public void Start()
    {
        // moveTime is drawn fresh on every Start from minWalkTime and maxWalkTime, so a loaded
        // moveTime is replaced when the walk starts again.
        moveTime = Norvitia.kTools.sp.Random(minWalkTime, maxWalkTime);
        CheckZombieType();
        StartWalking();
    }

    void StartWalking()
    {
        zombie.FsmCallStartedWalking();
    }

    void CheckZombieType()
    {
        // Type none, or any value outside these cases, leaves train collision as it was.
        switch (type)
        {
            case ZombieBehavior.ZombieType.normal:
            case ZombieBehavior.ZombieType.fast:
            case ZombieBehavior.ZombieType.fatso:
            case ZombieBehavior.ZombieType.shield:
            case ZombieBehavior.ZombieType.spawn:
                zombie.SetAllowTrainCollision(true);
                break;
        }
    }

    void Reset()
    {
        zombie.FsmCallEndedWalk();
        zombie.SetAllowTrainCollision(false);
    }

    public void ZombieDied()
    {
        Reset();
    }
}
