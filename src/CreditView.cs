/*
 * Credits screen that ends the loading overlay on entry and, on close, returns to the previous
 * view behind it.
 */
using UnityEngine;

public class CreditView : View
{
	public override void WalkedIn()
	{
		SingletonMono<GlobalGUI>.I.loadUIView.EndLoadView();
	}

	public void OnClose()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.BACK);
		SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(delegate
		{
			ViewManager.SwitchPrevious();
		});
	}
}
