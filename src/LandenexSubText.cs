/*
 * Mirrors one string onto a main TextMesh, a UILabel and a secondary TextMesh, and strips tags
 * from the copy on the secondary mesh. It also resizes an optional back panel around that
 * secondary mesh. Missing parts are looked up lazily from this object and its direct children, and
 * wrapText breaks the string into lines before handing it to text.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class LandenexSubText : MonoBehaviour
{

	public UILabel ngMesh;
	public TextMesh mainMesh;
	public TextMesh subMesh;
	public GameObject backPanel;
	
		
	public string text
		{
			get
			{
			if (mainMesh == null && ngMesh == null)
				findSubParts();
			
			// A stored non-empty string wins; otherwise the value is read back from whichever
			// display exists, the main TextMesh before the UILabel.
			if (_text != null && _text != string.Empty)
				return _text;
			
			if (mainMesh != null)
				return mainMesh.text;


				if (ngMesh != null)
					return ngMesh.text;
			
			return "not initialised";
			}
			set
			{
			if (mainMesh == null)
					findSubParts();
			
			
			_text = value;
			if (mainMesh)
				mainMesh.text = _text;
			
			if (subMesh)
				subMesh.text = Regex.Replace(_text, "<.*?>", string.Empty);
			
			if (ngMesh)
				ngMesh.text = _text;
			
			if (backPanel && subMesh)
			{
				// The panel grows to the box round itself and the text, and is centred on it.
				Bounds panel = backPanel.renderer.bounds;
				Bounds fit = panel;
				fit.Encapsulate(subMesh.renderer.bounds);
				// Example: a panel 2 units wide whose union with the text is 3 wide has its x
				// scale multiplied by 1.5; the z scale is left unchanged.
				backPanel.transform.localScale = Vector3.Scale(backPanel.transform.localScale, new Vector3(fit.size.x / panel.size.x, fit.size.y / panel.size.y, 1f));
				backPanel.transform.position = new Vector3(fit.center.x, fit.center.y, backPanel.transform.position.z);
			}
			}
		}
	
	private string _text;
	
	public bool overrideWrap;
	public int overrideWrapSize = 28;
	
	public string wrapText
	{
		get {
			return text;
		}
		set
		{
			text = ResolveTextSize(value, overrideWrapSize);
		}
	}
		
	/// <summary>
	/// Greedy word wrap: each word is appended while the line stays within lineLength, otherwise
	/// the line is closed with a newline. The first line's leading space counts toward its length
	/// and is cut off at the end, so with lineLength 10, "aa bb cc dd" gives "aa bb cc\ndd".
	/// </summary>
	private string ResolveTextSize(string input, int lineLength)
	{
		
		string[] words = input.Split(new char[] {' '});
		
		string result = string.Empty;
		string currentString = string.Empty;
		
		foreach (string word in words)
		{
			string newString = currentString + " " + word;
			
			if (newString.Length > lineLength)
			{
				//newString is too long...
				result += currentString + "\n";
				currentString = word;
				
				
			}
			else
			{
				currentString = newString;
			}
		}
		
		result += currentString;
		
		return result.Substring(1,result.Length - 1);
		
	}
	
	private void findSubParts()
	{
			if (mainMesh == null)
				mainMesh = GetComponent<TextMesh>();
		
			if (subMesh == null)
			{
				// Only direct children are scanned; if several hold a TextMesh, the last one wins.
				foreach (Transform t in this.transform)
				{
					TextMesh subM = t.GetComponent<TextMesh>();
					if (subM != null)
						subMesh = subM;
				}
			}

			if (ngMesh == null)
				ngMesh = GetComponent<UILabel>();

			if (backPanel == null)
			{
				foreach (Transform t in this.transform)
				{
					if (t.name.ToLower() == "backpanel")
						backPanel = t.gameObject;
				}
			}
				
	}
	
	void Start()
	{
		
		
		findSubParts();
	}
}
