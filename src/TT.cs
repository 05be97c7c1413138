/*
 * Holds static string helpers. Colour helpers wrap text as startTag + a six-digit hex code +
 * endStartTag + text + closeTag, so blue("5") gives "[DFC960]5[-]" with the default tags. Number
 * helpers add the culture's currency group separator, left-pad with zeros, or shorten large
 * amounts with a suffix.
 */
using UnityEngine;
using System.Globalization;

public class TT: MonoBehaviour {

	public static	string startTag = "[";
	public static	string endStartTag = "]";
	public static string closeTag = "[-]";

	public static string blue(string inString){
		return startTag+"DFC960"+endStartTag + inString + closeTag;
	}

	public static string black(string inString){
		return startTag+"000000"+endStartTag + inString + closeTag;
	}


	public static string white(string inString){
		return startTag+"FFFFFF"+endStartTag + inString + closeTag;
	}

	public static string slate(string inString){
		return startTag+"181818"+endStartTag + inString + closeTag;
	}

	public static string grey(string inString){
		return startTag+"666666"+endStartTag + inString + closeTag;
	}

	public static string green(string inString){
		return startTag+"40EE40"+endStartTag + inString + closeTag;
	}

	public static string red(string inString){
		return startTag+"F83636"+endStartTag + inString + closeTag;
	}

	/// <summary>
	/// "#.#" drops the leading zero, so one is added where it is missing, and ".0" is appended to
	/// whole numbers; e.g. 0.5 gives "0.5", 3 gives "3.0".
	/// </summary>
	public static string formatTime(float inVal){
		string output = inVal.ToString("#.#");
		// Any value below 0.1, including every negative value, is shown as "0.0".
		if(inVal < 0.1f){
			output = "0.0";
		}
		if(output.StartsWith(".")){
			output = "0"+output;
		}
		if(output.IndexOf(".") == -1){
			output += ".0";
		}
		return output;
	}

	public static string price(int inVal){
        string thousandsSep = CultureInfo.CurrentCulture.NumberFormat.CurrencyGroupSeparator;
		
		string text = inVal.ToString();
		string output = string.Empty;
		
		// Walks the digits right to left and inserts the separator before every third digit unless
		// it is the first digit or follows the minus sign. For example, 1234567 gives "1,234,567",
		// -1234 gives "-1,234" and -123 gives "-123".
		for(int i = text.Length-1; i >= 0; i--){
			output = text[i] + output;
			if((text.Length-i)%3 == 0 && i > 0 && text[i-1] != '-'){
				output = thousandsSep + output;
			}
		}
		
		return output;
	}

	public static string moarZeros(int inVal, int minSize = 2){
		string output = inVal.ToString();
		// Left-pads with zeros up to minSize characters, e.g. 7 gives "07".
		while(output.Length < minSize){
			output = "0" + output;
		}
		return output;
	}

	public static string formatDistance(float inVal){
		// Scales the value by 4 and keeps at most one decimal, then appends ".0" when none is
		// printed, e.g. 2.5 gives "10.0".
		string output = string.Format("{0:#,##0.#}", inVal*4);
		if(output.IndexOf(".") == -1){
			output += ".0";
		}
		return output;
	}

	public static string formatLargeCurrency(int inVal){
		string formattedPrice = price(inVal);
		string thousandsSep = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyGroupSeparator;
		string decimalSeparator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;

		// Counts separator-delimited groups from price() to pick the suffix. For example, 1234567
		// gives "1", "234", "567": three groups give "m" and a first decimal of 2, so the result
		// is "1.2m". 1050 gives "1k" because a leading 0 decimal is dropped. More than six groups
		// gives "bazillions", and values below 1000 come back unchanged.
		string[] words = formattedPrice.Split(new char[]{thousandsSep[0]});
		if(words.Length > 1){
			string returnVal = words[0];
			if(words[1][0].ToString() != "0"){
				returnVal = returnVal + decimalSeparator + words[1][0];
			}
			string label = "bazillions";

			switch(words.Length){
			case 2:
				label = "k";
				break;
			case 3:
				label = "m";
				break;
			case 4:
				label = "b";
				break;
			case 5:
				label = "t";
				break;
			case 6:
				label = "q";
				break;
			}

			returnVal += label;
			return returnVal;
		} else {
			return formattedPrice;
		}
	}

	public static void testNumberFormat(){
	}
}
