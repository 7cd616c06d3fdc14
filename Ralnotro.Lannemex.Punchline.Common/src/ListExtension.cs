/*
 * Extension overloads that run an action on each item of a sequence, list or array.
 * DebuggerStepThrough makes the debugger step over the loops themselves.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
namespace Ralnotro.Lannemex.Punchline.Common
{
	public static class ListExtension
	{
		[DebuggerStepThrough]
		public static void Everyone<T>(this IEnumerable<T> list, Action<T> action)
		{
			foreach (T t in list)
			{
				action(t);
			}
		}

		[DebuggerStepThrough]
		public static void Everyone<T>(this List<T> list, Action<T> action)
		{
			// foreach throws if the action adds items to the list or removes items from it.
			foreach (T t in list)
			{
				action(t);
			}
		}

		[DebuggerStepThrough]
		public static void Everyone<T>(this List<T> list, Action<T, int> action)
		{
			// Count is read again on each pass, so items that the action appends are visited too.
			for (int i = 0; i < list.Count; i++)
			{
				action(list[i], i);
			}
		}

		[DebuggerStepThrough]
		public static void Everyone<T>(this T[] array, Action<T> action)
		{
			for (int i = 0; i < array.Length; i++)
			{
				action(array[i]);
			}
		}

	}
}
