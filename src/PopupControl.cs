/*
 * A generic popup with a title, content, a prompt line and up to three buttons. Awake calls
 * ResetButton, which hides the buttons and the prompt and drops all their listeners. SetButton
 * then reveals one button, labels it and adds a listener. Because SetButton only adds listeners,
 * reusing a button without ResetButton keeps earlier listeners attached.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using HeadMaster.Conf;

public class PopupControl : MonoBehaviour
{
    public Text TitleText;
    public Text ContentText;
    public Text PromptText;

    public Button LeftButton;
    public Button RightButton;
    public Button MiddleButton;

    private void Awake()
    {
        ResetButton();
    }

    public void PlaySound(string sound)
    {
        SoundControl.Instance.PlayEffect(sound);
    }

    public void SetTitle(string info)
    {
        TitleText.text = info;
    }

    public void SetContent(string info)
    {
        // Content gets a fixed salutation line, and the body is indented by two ideographic spaces
        // (U+3000).
        ContentText.text = "校长大人:\n\u3000\u3000" + info;
    }

    public void SetPrompt(string info)
    {
        PromptText.text = info;
        // The prompt stays visible until ResetButton hides it.
        PromptText.gameObject.SetActive(true);
    }

    public void SetButton(PopupButton button, string name, UnityAction call)
    {
        Button control;
        switch (button)
        {
            case PopupButton.Left:
                control = LeftButton;
                break;
            case PopupButton.Right:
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

    public void ResetButton()
    {
        LeftButton.onClick.RemoveAllListeners();
        RightButton.onClick.RemoveAllListeners();
        MiddleButton.onClick.RemoveAllListeners();

        LeftButton.gameObject.SetActive(false);
        RightButton.gameObject.SetActive(false);
        MiddleButton.gameObject.SetActive(false);
        PromptText.gameObject.SetActive(false);
    }
}
