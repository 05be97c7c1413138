/*
 * Lets subclasses run doPopupInternal either at once or after a delay of delayFrames fixed steps.
 * delayCounter is -1 while nothing is pending.
 */
using UnityEngine;

public class LandenexNotify : MonoBehaviour
{
	public int delayFrames;
	private int delayCounter = -1;
	
	// Use this for initialization
	public virtual void Start () 
	{	
	
	}
	
	// Update is called once per frame
	public virtual void Update () 
	{
	
	}
	
	public virtual void FixedUpdate()
	{
		if (delayCounter > -1)
		{
			// The popup fires when the counter passes 0 and reaches -1, so delayFrames 2 fires on
			// the third FixedUpdate after doPopup.
			delayCounter --;
			if (delayCounter == -1)
			{
				doPopupInternal();
			}
		}
	}
	
	public virtual void doPopup()
	{
		if (delayFrames == 0)
		{
			doPopupInternal();
		}
		else
		{
			delayCounter = delayFrames;
		}
	}
	
	public virtual void doPopupInternal()
	{
		
	}
}
