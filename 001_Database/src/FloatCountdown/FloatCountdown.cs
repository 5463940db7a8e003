/*
 * Provides a lazily created shared instance that turns countdown values into text or a sprite
 * animation on FloatCountdownPanel. Each method first finds or opens the panel and returns if none
 * is available. The time-based methods close the panel when the time reaches zero or falls outside
 * their range.
 */
using UnityEngine;
using Locale;

namespace FloatCountdown
{
	public class FloatCountdown
	{
		private bool mIsLongerCd;
		private static FloatCountdown mInstance;

		public FloatCountdown ()
		{
		}
		
		public static FloatCountdown Instance
		{
			get
			{
				if( mInstance == null )
				{
					mInstance = new FloatCountdown();
				}
				return mInstance;
			}
		}

		//开启/关闭
		public void OpenLongerCD( bool value = true )
		{
			// Only stores the flag; SetTime(uint, bool) overwrites it with its own argument before
			// reading it.
			mIsLongerCd = value;
		}
		
		//设置文字
		public void SetValue( string value )
		{
			FloatCountdownPanel scene = FloatCountdownPanel.Open();
			if ( scene == null )
			{
				return;
			}
			scene.SetCountdownStr( value );
		}
	
		//设置时间
		public void SetTime( uint time, bool isLongerCd = false )
		{
			// Times above 60 are ignored before the panel is opened.
			if ( time > 60 )
			{
				return;
			}

			FloatCountdownPanel scene = FloatCountdownPanel.Open();
			if ( scene == null )
			{
				return;
			}

			mIsLongerCd = isLongerCd;
				
			// 60, 30 and 11 show their fixed texts only when isLongerCd is true, and 0 closes the
			// panel. Times from 1 to 10 show as "<n>", so 7 gives "<7>". Other values leave the
			// opened panel's text unchanged.
			switch ( time )
			{
				case 60:
					if( mIsLongerCd )
					{
						//显示
						scene.SetCountdownStr( TextManager.GetText_S( TextDef.countdown_60 ) );
					}
					break;
				case 30:
					if( mIsLongerCd )
					{
						//显示
						scene.SetCountdownStr( TextManager.GetText_S( TextDef.countdown_30 ) );
					}
					break;
				case 11:
					if( mIsLongerCd )
					{
						//显示
						scene.SetCountdownStr( TextManager.GetText_S( TextDef.countdown_11 ) );
					}
					break;
				case 0:
					FloatCountdownPanel.Close();
					scene = null;
					break;
				default:
					if ( time > 0 && time <= 10 )
					{
						scene.SetCountdownStr( string.Format( "<{0}>", time ) );
					}
					break;
			}
		}

		public void SetTime( string format, uint time, bool isBottom = true )
        {
			FloatCountdownPanel scene = FloatCountdownPanel.Open();
			if ( scene == null )
			{
				return;
			}
			// The panel is opened before this check, so a time of 0 or above 10 opens it and then
			// closes it. Because time is unsigned, <= 0 only matches 0.
			if ( time <= 0 || time > 10 )
			{
				FloatCountdownPanel.Close();
				scene = null;
				return;
			}
			if ( isBottom )
			{
				scene.SetCountdownStrBottom( string.Format( format, time ) );
			}
			else
			{
				scene.SetCountdownStr( string.Format( format, time ) );
			}
		}

		public void SetTimeNoLimit( string format, uint time, bool isBottom = true )
		{
			FloatCountdownPanel scene = FloatCountdownPanel.Open();
			if ( scene == null )
			{
				return;
			}
			// Unlike SetTime, only 0 closes the panel here; any larger time is formatted and
			// shown.
			if (time <= 0)
			{
				FloatCountdownPanel.Close();
				scene = null;
				return;
			}
			if ( isBottom )
			{
				scene.SetCountdownStrBottom( string.Format( format, time ) );
			}
			else
			{
				scene.SetCountdownStr( string.Format( format, time ) );
			}
		}

		public void SetStartCountdown( byte time )
		{
			FloatCountdownPanel scene = FloatCountdownPanel.Open();
			if ( scene == null )
			{
				return;
			}
			// The sprite name is built from the number, so 3 gives "CountDown_3".
			string name = "CountDown_" + time;
			scene.StartCountdown( name );
		}
	}
}
