using System;

namespace SydeLor.Annotations
{
	/// <summary>
	/// Marks an element whose value is never <c>null</c>.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Delegate)]
	public sealed class NotNullAttribute : Attribute
	{
	}

	/// <summary>
	/// Marks an element whose value may be <c>null</c>.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Delegate)]
	public sealed class CanBeNullAttribute : Attribute
	{
	}
}
