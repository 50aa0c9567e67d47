/*
 * Confirmation dialog. Callers set the title, content and buttons, then call Show, and call Hide
 * before configuring it again. Hide hides the panel, the prompt line and all three buttons, and
 * removes every button listener. Because SetButton only adds listeners, skipping Hide between uses
 * would make a button fire earlier callbacks too.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using HeadMaster.Data;
using HeadMaster.Conf;

public class PromptControl : MonoBehaviour
{
    public Text TitleText;
    public Text ContentText;
    public Text PromptText;

    public Button LeftButton;
    public Button MiddleButton;
    public Button RightButton;

    private void Awake()
    {
        // The prompt line starts hidden until SetPrompt reveals it.
        PromptText.gameObject.SetActive(false);
    }

    public void SetTitle(string info)
    {
        TitleText.text = info;
    }

    public void SetContent(string info)
    {
        ContentText.text = info;
    }

    public void SetPrompt(string info)
    {
        PromptText.text = info;
        PromptText.gameObject.SetActive(true);
    }

    public void SetButton(PromptButton button, string name, UnityAction call)
    {
        Button control;
        switch (button)
        {
            case PromptButton.Left:
                control = LeftButton;
                break;
            case PromptButton.Right:
                control = RightButton;
                break;
            // Any value other than Left or Right maps to MiddleButton.
            default:
                control = MiddleButton;
                break;
        }

        control.gameObject.SetActive(true);
        control.transform.GetChild(0).GetComponent<Text>().text = name;
        control.onClick.AddListener(call);
    }

    public void Show()
    {
        gameObject.SetActive(true);
        // Hides any message left from a previous SetPrompt.
        PromptText.gameObject.SetActive(false);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        PromptText.gameObject.SetActive(false);
        MiddleButton.gameObject.SetActive(false);
        LeftButton.gameObject.SetActive(false);
        RightButton.gameObject.SetActive(false);

        MiddleButton.onClick.RemoveAllListeners();
        LeftButton.onClick.RemoveAllListeners();
        RightButton.onClick.RemoveAllListeners();
    }
}
