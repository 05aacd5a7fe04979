using UnityEngine;

/// <summary>The output image dynamic range.</summary>
public enum SgtOutputMode
{
	/// <summary>
	/// Linear is 0, the default mode.
	/// </summary>
	Linear,
	Logarithmic
}

/// <summary>Which wrap mode should be used when applying spacetime?</summary>
public enum SgtSpacetimeEffect
{
	/// <summary>
	/// Pinch is 0, the default effect.
	/// </summary>
	Pinch,
	Offset
}

/// <summary>The force this forcefield applies can be applied in different ways.</summary>
public enum SgtForceType
{
	AddForce,
	AddForceAtPosition
}

/// <summary>This lets you set the RenderQueue of one or more materials.</summary>
public enum SgtRenderQueue
{
	/// <summary>
	/// Values equal Unity's RenderQueue numbers, so casting to int gives a valid
	/// Material.renderQueue.
	/// </summary>
	Background   = UnityEngine.Rendering.RenderQueue.Background,
	Geometry     = UnityEngine.Rendering.RenderQueue.Geometry,
	AlphaTest    = UnityEngine.Rendering.RenderQueue.AlphaTest,
	Transparent  = UnityEngine.Rendering.RenderQueue.Transparent,
	Overlay      = UnityEngine.Rendering.RenderQueue.Overlay
}
