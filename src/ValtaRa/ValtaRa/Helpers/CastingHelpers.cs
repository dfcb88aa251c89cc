/*
 * Extension helpers for casting to reference types: a soft cast returning null, a checked cast
 * that throws, and a type test.
 */
namespace ValtaRa.Helpers
{
	public static class CastingHelpers
	{
		public static To CastAs<To>(this object from) where To : class
		{
			return from as To;
		}

		public static T To<T>(this object from) where T : class
		{
			var to = from as T;
			// A null source also throws here.
			if (to == null)
				throw new TypeConversionException($"Cannot convert from {from?.GetType()} to {typeof(T)}");
			return to;
		}

		public static bool Is<To>(this object from) where To : class
		{
			// A null source yields false.
			var to = from.CastAs<To>();
			return (to != null);
		}
	}
}
