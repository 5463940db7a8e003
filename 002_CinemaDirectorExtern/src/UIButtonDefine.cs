/*
 * Gives a UI button a type that drives its click sound and help behaviour. For any defined type,
 * Start adds a click handler that passes the type as an int to the second sound callback. A Help
 * button named "Help" also derives a lowercase panel name from its parent UIScene and opens that
 * help panel. Help buttons additionally report the derived name and their GameObject to the
 * help-button callback once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIButtonDefine : MonoBehaviour
{

	public enum TBtnType
	{
		Undefine,
		Close,
		Skill,
		Normal,
		Help,
		Open,
		Change,
		OpenBag,
		Add,
		Dimax,
		Buy,
		Sold,
		Diput,
		ItemSelect,
		ItemClick1,
		ItemClick2,
		ItemClick3,
		ItemClick4,
		Message,
		No,
		Yes,
		changeclass,
		error,
		mission_finish,
		newmountget,
		newmountstar,
		phase_finish,
		cark_click,
		Reduce,
		camera,
		getreward,
		getrebattle,
		mission_control,
	};

	/// <summary>
	/// Left at Undefine, no click handler is attached.
	/// </summary>
	public TBtnType type = TBtnType.Undefine;

	void Start()
	{
		if ( type != TBtnType.Undefine )
		{
			UIEventListener.Get( this.gameObject ).onClick += ( GameObject _go ) =>
			{
				if ( UI.ExMethodRegForUI._EventSoundPlay2 != null )
				{
					UI.ExMethodRegForUI._EventSoundPlay2( (int)type );
				}
				
				if ( type == TBtnType.Help )
				{
					if ( this.gameObject.name == "Help" )
					{
						UIScene scene = transform.GetComponentInParent<UIScene>();
						if ( scene != null )
						{
							string name = scene.name;
							// E.g. the scene '3_UI.ShopScene' from UICanvas.AddScene becomes
							// 'UI.ShopScene', then 'ShopScene', then 'shopscene'.
							if ( name.Contains( "_" ) )
							{
								name = name.Substring( name.IndexOf( "_" ) + 1 );
							}
							if ( name.Contains( "." ) )
							{
								name = name.Substring( name.LastIndexOf( "." ) + 1 );
							}
							if ( name.Contains( "(" ) )
							{
								name = name.Remove( name.IndexOf( "(" ) );
							}
							name = name.ToLower();
							if ( UI.ExMethodRegForUI._OpenHelpPanel != null )
							{
								UI.ExMethodRegForUI._OpenHelpPanel( name );
							}
						}
					}
				}
			};
		}

		// Runs once at start, without the object-name check or the '(' stripping used by the click
		// path.
		if ( type == TBtnType.Help )
		{
			UIScene scene = transform.GetComponentInParent<UIScene>();
			if ( scene != null )
			{
				string name = scene.name;
				if ( name.Contains( "_" ) )
				{
					name = name.Substring( name.IndexOf( "_" ) + 1 );
				}
				if ( name.Contains( "." ) )
				{
					name = name.Substring( name.LastIndexOf( "." ) + 1 );
				}
				name = name.ToLower();
				if ( UI.ExMethodRegForUI._EventShowHelpBtn != null )
				{
					UI.ExMethodRegForUI._EventShowHelpBtn( name, this.gameObject );
				}
			}
		}
	}

}
