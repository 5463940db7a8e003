namespace PelroTo
{
    public enum ModelLODLevel
    {
		/// <summary>
		/// None is -1, so the default zero value is Default, the original model.
		/// </summary>
		None = -1,            //none
        Default = 0,          //原始模型
		UnitedModel = 1,      //联合模型
		Placeholder = 2,      //Placeholder
		Hide = 3              //完全隐藏
	}
}
