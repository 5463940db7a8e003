/*
 * Hosts the on-screen countdown: a top label, a bottom label, and a sprite that plays a scale
 * tween. Open reuses an existing scene or opens a new one, and Close shuts it if it is found. Each
 * label update calls SetAlarm on a Clocks object that OnUpdate advances by the frame time. The
 * clock's second callback hides and clears only the top label.
 */
using UnityEngine;
using Common;

namespace FloatCountdown
{
	class FloatCountdownPanel : UIScene
	{
		private TweenScale mSpriteScale;
		private UISprite mStartCD;
		private UILabel mLabel;
		private UILabel mBottomLabel;
		private Common.CommonHelper.Clocks mClocks;

		/// <summary>
		/// Name of the last sprite started; StartCountdown ignores a repeat of it.
		/// </summary>
		string mSpriteName = "";

		public static FloatCountdownPanel Open(  )
		{
			FloatCountdownPanel scene = UIManager.Instance.FindUISceneByType<FloatCountdownPanel>();
			if ( scene != null )
			{
				return scene;
			}
			
			scene = UIManager.Instance.OpenScene<FloatCountdownPanel>("UI/Panel/Countdown/FloatCountdown", false );
			scene.gameObject.SetActive( true );
			return scene;
		}
		
		public static void Close()
		{
			FloatCountdownPanel scene = UIManager.Instance.FindUISceneByType<FloatCountdownPanel>();
			if ( scene != null )
			{
				UIManager.Instance.CloseScene( scene );
			}
		}
		
		protected override void OnUIResLoaded()
		{
			base.OnUIResLoaded();
			mLabel = rootTransform.FindChild( "AnchorTop/countdownLabel" ).GetComponent< UILabel >();
			mBottomLabel = rootTransform.FindChild( "AnchorBottom/countdownLabel" ).GetComponent< UILabel >();
			mStartCD = rootTransform.FindChild( "startcountdown" ).GetComponent<UISprite>();
			mSpriteScale = mStartCD.GetComponent<TweenScale>();
			if ( mSpriteScale != null )
			{
				// When the scale tween finishes, the start sprite is hidden again.
				mSpriteScale.SetOnFinished( () =>
				                           {
					mStartCD.gameObject.SetActive( false );
				});
			}
			mClocks = new Common.CommonHelper.Clocks( 2, false,
			                                  () =>
			                                  {
			
			},
			                                  () =>
			                                  {
				if ( mLabel != null )
				{
					mLabel.gameObject.SetActive( false );
					mLabel.text = "";
				}
			});
		}
		
		public override void OnUpdate()
		{
			base.OnUpdate();
			// mClocks is null until the UI resources have loaded, so no time is fed to it before
			// then.
			if ( mClocks != null )
			{
				mClocks.TimesUp(Time.deltaTime);
			}
		}
		
		public void SetCountdownStr( string value )
		{
			if ( mLabel != null )
			{
				mLabel.gameObject.SetActive( true );
				mLabel.text = value;
				// Each text update calls SetAlarm on the clock whose second callback hides the top
				// label.
				mClocks.SetAlarm();
			}
		}

		public void SetCountdownStrBottom( string value )
		{
			if ( mBottomLabel != null )
			{
				mBottomLabel.gameObject.SetActive( true );
				mBottomLabel.text = value;
				mClocks.SetAlarm();
			}
		}

		public void StartCountdown( string name )
		{
			// Repeating the last name returns early, so the same number sent twice does not replay
			// the animation. Otherwise the sprite is shown at scale one and the tween is replayed
			// from its start.
			if ( mSpriteName == name )
			{
				return;
			}
			mSpriteName = name;
			mStartCD.gameObject.SetActive( true );
			mStartCD.transform.localScale = Vector3.one;
			mStartCD.spriteName = name;
			mStartCD.MakePixelPerfect();

			mSpriteScale.enabled = true;
			mSpriteScale.ResetToBeginning();
			mSpriteScale.PlayForward();
		}
	}	
}
