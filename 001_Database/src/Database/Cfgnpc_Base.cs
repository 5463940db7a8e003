using Common;
using UnityEngine;

/// <summary>
/// A base class for Cfgnpc to add functions that are usd frequently.
/// </summary>
namespace Database
{
	public partial class Cfgnpc
	{
		#region Custom Functions

		/// <summary>
		///  model = "" 时不加载模型
		/// </summary>
		public string model
		{
			// An mo_type of 0 means no model, so the result is an empty string.
			get
			{
				if (mo_type == 0)
				{
					return "";
				}
				else
				{	
					return mo_type.ToString();
				}
			}
		}

		public string modelPath
		{
			get
			{
				if (mo_type == 0)
				{
					return "";
				}
				else
				{
					// A param of "n" selects the npc prefab folder; any other value, including
					// empty, selects the monster folder. For example, mo_type 12 gives
					// "Prefab/role/npc/n_12".
					if (param == "n")
					{
						return StringUtils.CombineString("Prefab/role/npc/n_",model);
					}
					else
					{
						return StringUtils.CombineString("Prefab/role/monster/m_",model);
					}
				}
			}
		}

		#endregion
	} // Cfgnpc

} // Database
