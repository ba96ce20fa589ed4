/*
 * Waits one second after Start, then sets the width and height of the button's box collider to
 * NewColliderSize while keeping its depth.
 */
using System.Collections;
using UnityEngine;

public class ModifyTk2dButton : MonoBehaviour
{
    public tk2dButton TheButton;
    public Vector2 NewColliderSize;

    private void Start()
    {
        StartCoroutine(ThreadLater());
    }

    private IEnumerator ThreadLater()
    {
        yield return new WaitForSeconds(1f);
        if (TheButton.collider != null)
        {
            BoxCollider boxCollider = TheButton.collider as BoxCollider;
            boxCollider.size = new Vector3(NewColliderSize.x, NewColliderSize.y, boxCollider.size.z);
        }
    }
}
