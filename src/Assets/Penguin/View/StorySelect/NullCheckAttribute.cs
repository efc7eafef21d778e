using System;

namespace Penguin.View.StorySelect
{
	[AttributeUsage(AttributeTargets.Field)]
	public class NullCheckAttribute : Attribute
	{
	}
}
