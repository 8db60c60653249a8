using System;

namespace SqlExport.Shared
{
	/// <summary>
	/// Marks a property of an option panel as an export option.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class ExportOptionAttribute : Attribute
	{
	}
}
