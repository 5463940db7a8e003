namespace PelroTo
{
    public enum PhysicsState
    {
		/// <summary>
		/// UnDefine is -1, so a default zero value is InAir; Any is 255.
		/// </summary>
		UnDefine = -1,
		InAir,     //in air
		OnGround,  //on ground
		ForceMove,
		OnGroundFly,
		OnGroundFly_Slow,
		StrandedMove,
        Any = 255
	}
}
