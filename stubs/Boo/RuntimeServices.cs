// Stand-in for Boo.Lang.Runtime.RuntimeServices (Boo/UnityScript runtime helpers that converted
// UnityScript code calls): string concatenation, coercion, unboxing and loose equality.
using System;
using System.Collections;
using System.Globalization;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static string op_Addition(string lhs, string rhs)
		{
			return (lhs ?? "") + (rhs ?? "");
		}

		public static string op_Addition(string lhs, object rhs)
		{
			return (lhs ?? "") + (rhs == null ? "" : rhs.ToString());
		}

		public static string op_Addition(object lhs, string rhs)
		{
			return (lhs == null ? "" : lhs.ToString()) + (rhs ?? "");
		}

		public static object Coerce(object value, Type target)
		{
			if (target == typeof(UnityScript.Lang.Array) && !(value is UnityScript.Lang.Array) && value is IEnumerable items && !(value is string))
			{
				UnityScript.Lang.Array array = new UnityScript.Lang.Array();
				foreach (object item in items)
					array.Add(item);
				return array;
			}
			if (value == null || target.IsInstanceOfType(value))
				return value;
			return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
		}

		public static int UnboxInt32(object value)
		{
			return Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}

		public static float UnboxSingle(object value)
		{
			return Convert.ToSingle(value, CultureInfo.InvariantCulture);
		}

		public static bool UnboxBoolean(object value)
		{
			if (value is bool b)
				return b;
			if (value is string s && bool.TryParse(s, out bool parsed))
				return parsed;
			return Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0.0;
		}

		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (lhs == null || rhs == null)
				return lhs == null && rhs == null;
			if (IsNumeric(lhs) && IsNumeric(rhs))
				return Convert.ToDouble(lhs, CultureInfo.InvariantCulture) == Convert.ToDouble(rhs, CultureInfo.InvariantCulture);
			return lhs.Equals(rhs);
		}

		static bool IsNumeric(object value)
		{
			switch (Type.GetTypeCode(value.GetType()))
			{
				case TypeCode.Boolean:
				case TypeCode.SByte:
				case TypeCode.Byte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
					return true;
				default:
					return false;
			}
		}
	}
}
