/*
 * A reusable dialog that shows either a single OK button or a Yes/No pair, and runs the callback
 * stored for whichever button is pressed. A caller fills it with prepareOKBox or prepareYesNoBox
 * before it appears. Each of those clears the callbacks for the buttons it hides, so one left from
 * an earlier use can't fire.
 */
using UnityEngine;

public class Landenex_MessageBox : LandenexMenu
{
    public delegate void okFunction();
    public delegate void noFunction();
    public delegate void yesFunction();

    /// <summary>
    /// After a prepare call, only the callbacks for the visible buttons are non-null.
    /// </summary>
    public Landenex_MessageBox.okFunction current_ok_function;
    public Landenex_MessageBox.noFunction current_no_function;
    public Landenex_MessageBox.yesFunction current_yes_function;

    public LandenexButton btn_yes;
    public LandenexButton btn_no;
    public LandenexButton btn_ok;

    public LandenexSubText titleMesh;
    public LandenexSubText bodyMesh;
    public override void safeUpdate()
    {
    }

    public override void buttonPressed(string inString)
    {
        base.buttonPressed(inString);
        // Closes the box before running the callback, so a callback that opens another menu does
        // so after this one has gone down.
        popDown();

        if (inString == "yes")
        {
            // A null callback just closes the box.
            if (current_yes_function != null)
                current_yes_function();
        }
        if (inString == "no")
        {
            if (current_no_function != null)
                current_no_function();
        }
        if (inString == "ok")
        {
            if (current_ok_function != null)
                current_ok_function();
        }
    }

    public void prepareOKBox(string inTitle, string inMessage, Landenex_MessageBox.okFunction inOKFunction)
    {
        this.current_no_function = null;
        this.current_yes_function = null;
        this.current_ok_function = inOKFunction;
        this.titleMesh.text = inTitle;
        this.bodyMesh.text = inMessage;
        this.btn_no.gameObject.SetActive(false);
        this.btn_yes.gameObject.SetActive(false);
        this.btn_ok.gameObject.SetActive(true);
    }

    public void prepareYesNoBox(string inTitle, string inMessage, Landenex_MessageBox.noFunction inNoFunction, Landenex_MessageBox.yesFunction inYesFunction)
    {
        this.current_no_function = inNoFunction;
        this.current_yes_function = inYesFunction;
        this.current_ok_function = null;
        this.titleMesh.text = inTitle;
        this.bodyMesh.text = inMessage;
        this.btn_no.gameObject.SetActive(true);
        this.btn_yes.gameObject.SetActive(true);
        this.btn_ok.gameObject.SetActive(false);
    }
}
