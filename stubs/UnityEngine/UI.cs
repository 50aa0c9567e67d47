// Stand-in for Unity's UI and event classes (not Unity itself): just the members the game's scripts call.
// Nothing is drawn; EngineHost.Screen lists the texts.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> _calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            _calls.Add(call);
        }

        public void RemoveAllListeners()
        {
            _calls.Clear();
        }

        public void Invoke()
        {
            foreach (UnityAction call in _calls.ToArray())
                call();
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> _calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            _calls.Add(call);
        }

        public void RemoveAllListeners()
        {
            _calls.Clear();
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in _calls.ToArray())
                call(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Text : UIBehaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : UIBehaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Button : UIBehaviour
    {
        public readonly UnityEvent onClick = new UnityEvent();
    }

    public class InputField : UIBehaviour
    {
        public string text = "";
    }

    public class Dropdown : UIBehaviour
    {
        public class OptionData
        {
            public string text;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        private int _value;

        public List<OptionData> options = new List<OptionData>();
        public Text captionText;
        public readonly UnityEvent<int> onValueChanged = new UnityEvent<int>();

        // Setting the value shows the chosen option and tells the listeners, as a player's pick does.
        public int value
        {
            get { return _value; }
            set
            {
                // Unlike Unity, which clamps the value to the options and ignores an unchanged
                // value, any number is stored and listeners are called every time.
                _value = value;
                if (value >= 0 && value < options.Count)
                    captionText.text = options[value].text;
                onValueChanged.Invoke(value);
            }
        }
    }
}
