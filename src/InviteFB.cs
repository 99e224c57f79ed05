/*
 * Forwards the button click to inviteDelegate with this dialog as argument, and does nothing when
 * no delegate is set; OnDismiss destroys the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class InviteFB : SaDialog
{
	public Button button;
	public OnInvite inviteDelegate;
	
	// Use this for initialization
	protected void Start()
	{
		base.Start();
		
		button.onClick.AddListener(OnClick);
	}
	
	public void OnClick()
	{
		if(inviteDelegate != null)
		{
			inviteDelegate(this);
		}
	}
	
	public void OnDismiss()
	{
		GameObject.Destroy(gameObject);
	}
}
