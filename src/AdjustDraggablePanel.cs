/*
 * Every quarter second, while no mouse button is held and the panel has come to rest, snaps the
 * dragged object's local position and the panel's clip range to whole values. The loop starts in
 * Start and is started again on re-enable after a disable.
 */
using UnityEngine;
using System.Collections;

public class AdjustDraggablePanel : MonoBehaviour
{

	public UIDraggablePanel TheDraggablePanel;
	public UIPanel ThePanel;
	public Transform TheGameObjectTransform;
	private SpringPanel TheSpringPanel;
	private bool disabledObject;

	void OnEnable()
	{
		if( disabledObject )
		{
			StartUpdater();
		}
	}

	void OnDisable()
	{
		disabledObject = true;
	}

	void Start()
	{
		StartUpdater();
	}

	void StartUpdater()
	{
		StartCoroutine( ThreadUpdate() );
	}

	IEnumerator ThreadUpdate()
	{

		while( true )
		{
			
			yield return new WaitForSeconds( 0.25f );
			
			// Rounding while the user is dragging would pull the content out from under the
			// pointer.
			if( TheDraggablePanel != null && TheGameObjectTransform != null && ! Input.GetMouseButton( 0 ) )
			{
				
				if( TheSpringPanel == null )
				{
					TheSpringPanel = GetComponent<SpringPanel>();
				}

				// A SpringPanel that is still enabled is animating the panel, so rounding waits
				// until it finishes.
				if( TheSpringPanel == null || (TheSpringPanel != null && ! TheSpringPanel.enabled ) )
				{

					if( TheDraggablePanel.currentMomentum.magnitude < 0.0001f )
					{
						
						Vector3 newPos = Norvitia.kTools.sp.RoundToIntVector3( TheGameObjectTransform.localPosition );
						
						// Only do this if it hasn't been done already
						if( newPos != TheGameObjectTransform.localPosition )
						{

							TheGameObjectTransform.localPosition = newPos;
							ThePanel.clipRange = Norvitia.kTools.sp.RoundToIntVector4( ThePanel.clipRange );

						}
						
					}
					
				}
				
			}
			
		}
		
	}
	
}
