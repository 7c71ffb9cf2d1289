namespace AnimationOrTween
{
	/// <summary>
	/// What to do with the tweener after it finishes.
	/// </summary>
	
	public enum DisableCondition
	{
		/// <summary>
		/// Signs match Direction, so Reverse pairs with -1 and Forward with 1.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
	
	/// <summary>
	/// How to play the tweening animations in UI.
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
	}

	/// <summary>
	/// In which direction should the tweening take place?
	/// </summary>

	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	/// <summary>
	/// The condition that must be met before a button's tweening animation is enabled.
	/// This only makes sense for objects with a collider, as changing colors requires
	/// either an Image component or UI.Sprite/UITexture to work with.
	/// </summary>

	public enum EnableCondition
	{
		DoNothing,
		EnableThenPlay,
		IgnoreDisabledState,
	}
}
