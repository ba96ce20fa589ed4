/*
 * Snaps a UIDraggablePanel to its children one at a time. When a drag ends, the momentum picks the
 * next or previous child in name order, and a SpringPanel slides that child to the view centre. On
 * first use, Recenter finds the panel among the parents and hooks its drag-finished callback; if
 * there is no panel, the component disables itself. centeredObjectIndex persists between drags and
 * is clamped to the child list.
 */
using Norvitia;
using System.Collections.Generic;
using UnityEngine;

public class NorvitiaCenterOnChild : MonoBehaviour
{
	public float DragAmount = 0.5f;

    UIDraggablePanel mDrag;
    GameObject mCenteredObject;
    /// <summary>
    /// Stays -1 until the first recenter selects child 0.
    /// </summary>
    int centeredObjectIndex = -1;

    /// <summary>
    /// Rebuilt and re-sorted by name on every recenter.
    /// </summary>
    List<Transform> SortedChildren = new List<Transform>();

    public GameObject centeredObject { get { return mCenteredObject; } }

    private void OnEnable()
    {
        Recenter();
    }

    private void OnDragFinished()
    {
        if (enabled)
        {
            Recenter();
        }
    }

    public void Recenter()
    {
        if (mDrag == null)
        {
            mDrag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);

            if (mDrag == null)
            {
                Debug.LogWarning(GetType() + " requires " + typeof(UIDraggablePanel) + " on a parent object in order to work", this);
                enabled = false;
                return;
            }
            else
            {
                mDrag.onDragFinished = OnDragFinished;
            }
        }

        if (mDrag.panel == null)
        {
            return;
        }

        Vector4 clipRange = mDrag.panel.clipRange;
        Transform dpt = mDrag.panel.cachedTransform;
        Vector3 pickingPoint = dpt.localPosition;

        // The picking point is the clip centre, first in the parent's space and then converted to
        // world space.
        pickingPoint.x += clipRange.x;
        pickingPoint.y += clipRange.y;

        pickingPoint = dpt.parent.TransformPoint(pickingPoint);

        // cp is the drag's offset from the view centre; only the sign of cp.x is used. Past ±0.1
        // the snap moves one entry; inside that range center stays null and the panel is not moved.
        Vector3 cp = -mDrag.currentMomentum * (mDrag.momentumAmount * DragAmount);
        // Momentum is zeroed after being read, so only the spring moves the panel.
        mDrag.currentMomentum = Vector3.zero;
        Transform center = null;

        SortChildrenList();

        // Nothing to snap to until the panel has children.
        if (SortedChildren.Count == 0)
        {
            return;
        }

        // first time
        if (centeredObjectIndex == -1)
        {
            // On the first call child 0 is centred even without a fling. A fling in that same call
            // then moves on from index 0.
            centeredObjectIndex = 0;
            center = SortedChildren[centeredObjectIndex];
        }

        if (cp.x > 0.1f)
        {
            // right
            if (centeredObjectIndex < SortedChildren.Count - 1)
            {
                centeredObjectIndex++;
            }
            else
            {
                centeredObjectIndex = SortedChildren.Count - 1;
            }

            center = SortedChildren[centeredObjectIndex];
        }
        else if (cp.x < -0.1f)
        {
            // left
            if (centeredObjectIndex >= 1)
            {
                centeredObjectIndex--;
            }
            else
            {
                centeredObjectIndex = 0;
            }

            center = SortedChildren[centeredObjectIndex];
        }

        if (center != null)
        {
            mCenteredObject = center.gameObject;
            Vector3 localVec = dpt.InverseTransformPoint(center.position);
            Vector3 localClick = dpt.InverseTransformPoint(pickingPoint);
            // Offset from the clip centre to the child in panel-local space. Axes the drag cannot
            // move along are zeroed below.
            Vector3 para = (localVec - localClick);

            if (mDrag.scale.x == 0f)
            {
                para.x = 0f;
            }

            if (mDrag.scale.y == 0f)
            {
                para.y = 0f;
            }

            if (mDrag.scale.z == 0f)
            {
                para.z = 0f;
            }

            // Moving the panel by -para at spring strength 8 brings the chosen child to the view
            // centre.
            SpringPanel.Begin(mDrag.gameObject, dpt.localPosition - para, 8f);
        }
        else
        {
            mCenteredObject = null;
        }
    }

    public void SortChildrenList()
    {
        Transform t = gameObject.transform;

        SortedChildren.Clear();

        for (int ii = 0, imax = t.childCount; ii < imax; ++ii)
        {
            SortedChildren.Add(t.GetChild(ii));
        }

        // Order follows the names, so zero-padded names keep numeric order.
        SortedChildren.Sort((Transform x, Transform y) => { return x.name.CompareTo(y.name); });
    }
}
