/*
 * Maps currency symbols to three-letter currency codes using a fixed static table, and reads the
 * current region's currency symbol from RegionInfo. CurrencySymbolToCode finds every table entry
 * with the given symbol. When several entries share that symbol, it prefers the one whose code
 * equals the current region's ISO currency symbol, and otherwise takes the earliest entry.
 * GetLocalCurrencyCode keeps its result in a static field, and the two methods share no state.
 */
using System.Collections.Generic;
using System.Globalization;

public static class CurrencyTools {
	
	/// <summary>
	/// Table of code and symbol pairs. Symbols repeat across entries: "kr" belongs to EEK, NOK and
	/// SEK, and "Din." to CSD and RSD. So list order decides the result when the current region
	/// does not pick one of them. Nothing shown changes this list after it is initialized.
	/// </summary>
	private static List<CurrencyType> m_map = new List<CurrencyType>() {
		new CurrencyType("AED", "د.إ.\u200F"),
		new CurrencyType("AFN", "؋"),
		new CurrencyType("ALL", "Lek"),
		new CurrencyType("AMD", "դր."),
		new CurrencyType("AZN", "man."),
		new CurrencyType("BAM", "KM"),
		new CurrencyType("BDT", "৳"),
		new CurrencyType("BGN", "лв."),
		new CurrencyType("BHD", "د.ب.\u200F"),
		new CurrencyType("BOB", "$b"),
		new CurrencyType("BRL", "R$"),
		new CurrencyType("BYR", "р."),
		new CurrencyType("BZD", "BZ$"),
		new CurrencyType("CHF", "fr."),
		new CurrencyType("CNY", "¥"),
		new CurrencyType("CRC", "₡"),
		new CurrencyType("CSD", "Din."),
		new CurrencyType("CZK", "Kč"),
		new CurrencyType("DKK", "kr."),
		new CurrencyType("DOP", "RD$"),
		new CurrencyType("DZD", "DZD"),
		new CurrencyType("EEK", "kr"),
		new CurrencyType("EGP", "ج.م.\u200F"),
		new CurrencyType("ETB", "ETB"),
		new CurrencyType("EUR", "€"),
		new CurrencyType("GBP", "£"),
		new CurrencyType("GEL", "Lari"),
		new CurrencyType("GTQ", "Q"),
		new CurrencyType("HKD", "HK$"),
		new CurrencyType("HNL", "L."),
		new CurrencyType("HRK", "kn"),
		new CurrencyType("HUF", "Ft"),
		new CurrencyType("IDR", "Rp"),
		new CurrencyType("ILS", "₪"),
		new CurrencyType("INR", "रु"),
		new CurrencyType("IQD", "د.ع.\u200F"),
		new CurrencyType("IRR", "ريال"),
		new CurrencyType("ISK", "kr."),
		new CurrencyType("JMD", "J$"),
		new CurrencyType("JOD", "د.ا.\u200F"),
		new CurrencyType("KES", "S"),
		new CurrencyType("KGS", "сом"),
		new CurrencyType("KHR", "៛"),
		new CurrencyType("KRW", "₩"),
		new CurrencyType("KWD", "د.ك.\u200F"),
		new CurrencyType("KZT", "Т"),
		new CurrencyType("LAK", "₭"),
		new CurrencyType("LBP", "ل.ل.\u200F"),
		new CurrencyType("LKR", "රු."),
		new CurrencyType("LTL", "Lt"),
		new CurrencyType("LVL", "Ls"),
		new CurrencyType("LYD", "د.ل.\u200F"),
		new CurrencyType("MAD", "د.م.\u200F"),
		new CurrencyType("MKD", "ден."),
		new CurrencyType("MNT", "₮"),
		new CurrencyType("MOP", "MOP"),
		new CurrencyType("MVR", "ރ."),
		new CurrencyType("MYR", "RM"),
		new CurrencyType("NIO", "N"),
		new CurrencyType("NOK", "kr"),
		new CurrencyType("NPR", "रु"),
		new CurrencyType("OMR", "ر.ع.\u200F"),
		new CurrencyType("PAB", "B/."),
		new CurrencyType("PEN", "S/."),
		new CurrencyType("PHP", "PhP"),
		new CurrencyType("PKR", "Rs"),
		new CurrencyType("PLN", "zł"),
		new CurrencyType("PYG", "Gs"),
		new CurrencyType("QAR", "ر.ق.\u200F"),
		new CurrencyType("RON", "lei"),
		new CurrencyType("RSD", "Din."),
		new CurrencyType("RUB", "р."),
		new CurrencyType("RWF", "RWF"),
		new CurrencyType("SAR", "ر.س.\u200F"),
		new CurrencyType("SEK", "kr"),
		new CurrencyType("SYP", "ل.س.\u200F"),
		new CurrencyType("THB", "฿"),
		new CurrencyType("TJS", "т.р."),
		new CurrencyType("TMT", "m."),
		new CurrencyType("TND", "د.ت.\u200F"),
		new CurrencyType("TRY", "TL"),
		new CurrencyType("TTD", "TT$"),
		new CurrencyType("TWD", "NT$"),
		new CurrencyType("UAH", "₴"),
		new CurrencyType("USD", "$"),
		new CurrencyType("UYU", "$U"),
		new CurrencyType("UZS", "so'm"),
		new CurrencyType("VEF", "Bs. F."),
		new CurrencyType("VND", "₫"),
		new CurrencyType("XOF", "XOF"),
		new CurrencyType("YER", "ر.ي.\u200F"),
		new CurrencyType("ZAR", "R"),
		new CurrencyType("ZWL", "Z$"),
	};

	/// <summary>
	/// Cache for GetLocalCurrencyCode, empty until its first call. Nothing shown ever clears it, so
	/// a later change of the current region is not picked up.
	/// </summary>
	private static string m_localCurrencyCode;

	/// <summary>
	/// Gets the currency symbol of the current region. The result is cached after the first call.
	/// </summary>
	/// <returns>The local currency symbol.</returns>
	public static string GetLocalCurrencyCode(){
		
		// An empty region symbol does not count as cached, so in that case the region is read
		// again on every call.
		if (string.IsNullOrEmpty(m_localCurrencyCode)) {
			m_localCurrencyCode = RegionInfo.CurrentRegion.CurrencySymbol;
		}

		return m_localCurrencyCode;
	}

	/// <summary>
	/// Returns false and leaves currencyCode empty when no entry has exactly this symbol, which
	/// includes a null symbol. Matching uses ordinal, case-sensitive string equality, so "KR" does
	/// not match "kr".
	/// </summary>
	public static bool CurrencySymbolToCode(string currencySymbol, out string currencyCode) {
		currencyCode = string.Empty;
		List<CurrencyType> types = m_map.FindAll(
			delegate(CurrencyType t) {
				return t.Symbol == currencySymbol;
			}
		);	

		if (types == null || types.Count == 0) {
			return false;
		}

		// Among the matches, prefer the code equal to the current region's ISO currency symbol.
		// RegionInfo.CurrentRegion is read again for each candidate.
		CurrencyType local = types.Find(
			delegate(CurrencyType t) {
				return t.Code == RegionInfo.CurrentRegion.ISOCurrencySymbol;
			}
		);

		// Example: for "kr" with a region whose ISO currency is NOK, the result is NOK. With a US
		// region no candidate matches, so EEK, the first "kr" entry in the table, is returned.
		currencyCode = (local != null ? local : types[0]).Code;

		return true;
	}

	/// <summary>
	/// Immutable code and symbol pair, since the private setters are only called from the
	/// constructor.
	/// </summary>
	private class CurrencyType {
		public CurrencyType (string code, string symbol) {
			this.Code = code;
			this.Symbol = symbol;
		}

		public string Code { get; private set;}
		public string Symbol { get; private set;}
	};

}
