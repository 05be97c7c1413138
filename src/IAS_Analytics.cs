/*
 * Builds tracking URLs for the Google Analytics collect endpoint and hands each to
 * IAS_Manager.Instance.ProcessRequest to send. The constructor captures screen size, the escaped
 * device identifier, bundle ID, app version and lowercase system language once, so
 * IAS_Manager.Instance must exist before construction. LogEvent and LogError share the same base
 * query and differ only in hit type and their own fields.
 */
using UnityEngine;

public class IAS_Analytics
{
	private string SWH;
	private string DID;
	private string PID;
	private string BID;
	private string AVR;
	private string SLA;
	
	public IAS_Analytics ()
	{
		this.SWH = Screen.width + "x" + Screen.height;
		this.DID = WWW.EscapeURL(SystemInfo.deviceUniqueIdentifier);
		this.PID = WWW.EscapeURL("UA-XXXXXXXX-X");
		this.BID = WWW.EscapeURL(IAS_Manager.Instance.BundleID);
		this.AVR = WWW.EscapeURL(IAS_Manager.Instance.AppVersion);
		this.SLA = Application.systemLanguage.ToString().ToLower();
	}
	
	/// <summary>
	/// Category, action and label are URL-escaped, while V is appended as a plain integer; for C
	/// "Menu", A "Play" and V 0 the query carries &amp;ec=Menu&amp;ea=Play&amp;ev=0.
	/// </summary>
	public void LogEvent(string C, string A, string L = null, int V = 0)
	{
		C = WWW.EscapeURL(C);
		A = WWW.EscapeURL(A);
		L = WWW.EscapeURL(L);
		
		string IAM_TrackingURL = string.Empty;
		
		IAM_TrackingURL += "http://www.google-analytics.com/collect?v=1";
		IAM_TrackingURL += "&ul=" 	+ this.SLA;
		IAM_TrackingURL += "&t=event";
		IAM_TrackingURL += "&sr=" 	+ this.SWH;
		IAM_TrackingURL += "&an=" 	+ this.BID;
		IAM_TrackingURL += "&tid=" 	+ this.PID;
		IAM_TrackingURL += "&aid=" 	+ this.BID;
		IAM_TrackingURL += "&cid=" 	+ this.DID;
		IAM_TrackingURL += "&_u=.sB";
		IAM_TrackingURL += "&av=" 	+ this.AVR;
		IAM_TrackingURL += "&_v=ma1b3";
		IAM_TrackingURL += "&ec=" 	+ C;
		IAM_TrackingURL += "&ea=" 	+ A;
		IAM_TrackingURL += "&ev=" 	+ V;
		IAM_TrackingURL += "&el="	+ L;
		IAM_TrackingURL += "&qt=2500";
		IAM_TrackingURL += "&z=185";
		
		IAS_Manager.Instance.ProcessRequest(IAM_TrackingURL);
	}
	
	public void LogError(string D, bool F = false)
	{
		D = WWW.EscapeURL(D);
		
		string IAM_TrackingURL = string.Empty;
		
		IAM_TrackingURL += "http://www.google-analytics.com/collect?v=1";
		IAM_TrackingURL += "&ul=" 	+ this.SLA;
		IAM_TrackingURL += "&t=exception";
		IAM_TrackingURL += "&sr=" 	+ this.SWH;
		IAM_TrackingURL += "&an=" 	+ this.BID;
		IAM_TrackingURL += "&tid=" 	+ this.PID;
		IAM_TrackingURL += "&aid=" 	+ this.BID;
		IAM_TrackingURL += "&cid=" 	+ this.DID;
		IAM_TrackingURL += "&_u=.sB";
		IAM_TrackingURL += "&av=" 	+ this.AVR;
		IAM_TrackingURL += "&_v=ma1b3";
		IAM_TrackingURL += "&exd=" 	+ D;
		// The fatal flag is sent as 1 or 0.
		IAM_TrackingURL += "&exf=" 	+ (F ? 1 : 0);
		IAM_TrackingURL += "&qt=2500";
		IAM_TrackingURL += "&z=185";
		
		IAS_Manager.Instance.ProcessRequest(IAM_TrackingURL);
	}
}
