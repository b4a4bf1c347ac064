// Stand-in for the Paymentwall Unity SDK's settings and card checks (Paymentwall.PWBase, Paymentwall.API_MODE,
// Paymentwall.PWUltils, spelt as the SDK spells it). The checks are real; nothing here reaches Paymentwall.
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Paymentwall
{
	public enum API_MODE { TEST, LIVE }

	public static class PWBase
	{
		static string appKey, secretKey;
		static API_MODE apiMode;
		public static void SetAppKey(string key) { appKey = key; }
		public static void SetSecretKey(string key) { secretKey = key; }
		public static void SetApiMode(API_MODE mode) { apiMode = mode; }
		public static string GetAppKey() { return appKey; }
	}

	public static class PWUltils
	{
		public static bool IsCVVNumberValid(string cvv) { return cvv != null && Regex.IsMatch(cvv, @"^\d{3,4}$"); }

		/// "MM/YY", valid through the last day of that month.
		public static bool IsExpireDateValid(string date)
		{
			Match m = Regex.Match(date ?? "", @"^(\d{2})/(\d{2})$");
			if (!m.Success) return false;
			int month = int.Parse(m.Groups[1].Value), year = 2000 + int.Parse(m.Groups[2].Value);
			DateTime now = DateTime.Now;
			return month >= 1 && month <= 12 && (year > now.Year || year == now.Year && month >= now.Month);
		}

		/// 12 to 19 digits (spaces allowed) passing the Luhn check.
		public static bool IsCreditCardNumberValid(string number)
		{
			string digits = (number ?? "").Replace(" ", "");
			if (!Regex.IsMatch(digits, @"^\d{12,19}$")) return false;
			int sum = digits.Reverse().Select((c, i) => { int d = (c - '0') * (i % 2 == 1 ? 2 : 1); return d > 9 ? d - 9 : d; }).Sum();
			return sum % 10 == 0;
		}

		public static bool IsEmailValid(string email) { return email != null && Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"); }
	}
}
