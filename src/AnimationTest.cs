/*
 * Runs a show/hide demo for a sliding window. The top button hides itself, activates the top
 * window and moves it forward. A close button inside a window moves that window back. When that
 * move ends, the window is deactivated and, for the top window, the top button is shown again.
 * Start places and hides the window, fills the popup list, then waits a frame.
 */
using UnityEngine;
using System.Collections;
using System;

public class AnimationTest : EpicMightMonoBehaviour {
	private GameObject topWindow;
	private GameObject topButton;
	
	private UIRoot uiRoot;
	
	private PopupList popupList;
	
	public void onTopButtonClick()
	{
		if (UIButton.current == null) {
			return;
		}

		Debug.Log( string.Format( "{0} button clicked.", UIButton.current.name) );
		
		TransformMover tm = null; 
		
		// The close button's own window is found by walking up from the button to the nearest
		// TransformMover.
		if (UIButton.current.name.Equals("CloseButton"))
		{
			tm = NGUITools.FindInParents<TransformMover>( UIButton.current.transform);
			// The end callback is attached only for the back move, and onEndMoving clears it
			// again.
			tm.onEndMoving = new TransformMover.OnEndMoving(onEndMoving);			
			tm.back();
		} else
		if (UIButton.current.gameObject == topButton)
		{
			UIButton.current.gameObject.SetActive( false);
			topWindow.SetActive( true);
			tm = topWindow.GetComponent<TransformMover>();
			tm.direct();
		}			
	}
	
	private void onEndMoving( TransformMover sender)
	{		
		Debug.Log ( string.Format ("End moving {0}.", sender.name) );		
		sender.gameObject.SetActive( false);
		// Detaching here means a later forward move on the same mover has no end callback unless
		// one is set again.
		sender.onEndMoving = null;
		
		if (sender.gameObject == topWindow)
		{
			topButton.SetActive(true);	
		}
	}
	
	// Use this for initialization
	IEnumerator Start () 
	{
		GameObject uiRootObject = GameObject.Find("UI Root");
    	if (uiRootObject != null){
      		uiRoot = uiRootObject.GetComponent<UIRoot>();
    	}
		
		topWindow = GameObject.Find("TopWindow");
		
		TransformMover tm = topWindow.GetComponent<TransformMover>();
		// The window starts at the mover's start position and is hidden until the top button is
		// clicked.
		topWindow.transform.localPosition = tm.startPosition;
		
		topWindow.SetActive( false);
		topButton = GameObject.Find("TopButton");
		topButton.SetActive(true);
		
		
		popupList = GameObject.Find("PopupList1").GetComponent<PopupList>();
		
		popupList.Items = new string[] { "item01", "item02"};
		
		// Waits one frame before setting ready.
		yield return null;
		
		ready = true;
	}
	
	void Awake () {
		// ready stays false until Start has finished its setup.
		ready = false;
	}
}
