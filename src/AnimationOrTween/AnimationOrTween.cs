namespace AnimationOrTween
{
	/// <summary>
	/// Direction that the tween will play.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Values are signed so a direction can act as a multiplier; Toggle is zero.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	/// <summary>
	/// Condition that starts the tween.
	/// </summary>

	public enum Trigger
	{
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	};

	/// <summary>
	/// Object action to take when tweens are enabled or disabled.
	/// </summary>

	public enum EnableCondition
	{
		DoNothing,
		EnableThenPlay,
	}

	/// <summary>
	/// Object action to take when tween is complete.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Shares the signs of Direction, so it can be compared with the direction just played.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
