/*
 * Report-problem panel. Start finds the title and content InputFields under Canvas and updates the
 * lblCurWords label with the content's length on every edit. ProblemReportButtonTapped copies both
 * fields into sReportTitle and sReportContent, and MyFeedBackButtonTapped switches to the sibling
 * MyFeedBackPanel.
 */
using UnityEngine;

public class ReportMain : BaseGame {

    string sReportTitle;
    string sReportContent;

    UIPanel tmpPanel;

    UnityEngine.UI.InputField tmpContentToSend;
    UnityEngine.UI.InputField tmpTitleToSend;
    // Use this for initialization
    void Start () {

        tmpContentToSend = transform.Find("Canvas").Find("ContentInputField").gameObject.GetComponent<UnityEngine.UI.InputField>();

        tmpTitleToSend = transform.Find("Canvas").Find("TitleInputField").gameObject.GetComponent<UnityEngine.UI.InputField>();

        tmpContentToSend.onValueChanged.AddListener((string str) => {ValueChangeCheck(); });

    }

    public void ValueChangeCheck()
    {
 
        // Only the content field is counted, not the title; ten typed characters show as 10.
        int tmpCurCount = tmpContentToSend.text.Length;

        UILabel curLable = transform.Find("lblCurWords").gameObject.GetComponent<UILabel>();

        curLable.text = tmpCurCount.ToString();

    }



    public void ProblemReportButtonTapped()
    {
        sReportTitle = tmpTitleToSend.text;
        sReportContent = tmpContentToSend.text;


    }


    public void MyFeedBackButtonTapped()
    {
        tmpPanel = transform.parent.Find("MyFeedBackPanel").gameObject.GetComponent<UIPanel>();
        tmpPanel.gameObject.SetActive(true);

        gameObject.SetActive(false);

    }
}
