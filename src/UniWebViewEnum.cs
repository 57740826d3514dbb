using UnityEngine;

/// <summary>
/// Indicates the orientation of animation when adding or removing a <see cref="UniWebView"/>.
/// </summary>
public enum UniWebViewOrientation {
	/// <summary>
	/// Indicates the vertical orientation, normally used with <see cref="UniWebViewTransitionEdge.Top"/> or
	/// <see cref="UniWebViewTransitionEdge.Bottom"/>
	/// </summary>
	Portrait = 0,
	/// <summary>
	/// Indicates the horizontal orientation, normally used with <see cref="UniWebViewTransitionEdge.Left"/> or
	/// <see cref="UniWebViewTransitionEdge.Right"/>
	/// </summary>
	LandScape = 1
}

/// <summary>
/// Indicates an edge of the <see cref="UniWebView"/> that used to play the transition animation.
/// </summary>
public enum UniWebViewTransitionEdge {
	/// <summary>
	/// Indicates no animation is played when adding or removing a <see cref="UniWebView"/>.
	/// </summary>
	None = 0,
	/// <summary>
	/// Indicates that the vertical animation is played from top edge.
	/// </summary>
	Top = 1,
	/// <summary>
	/// Indicates that the horizontal animation is played from left edge.
	/// </summary>
	Left = 2,
	/// <summary>
	/// Indicates that the vertical animation is played from bottom edge.
	/// </summary>
	Bottom = 3,
	/// <summary>
	/// Indicates that the horizontal animation is played from right edge.
	/// </summary>
	Right = 4
}
