namespace Dordevel
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    // Shows a number on its Text, counting over about a second toward number whenever it changes.
    public class Counter : MonoBehaviour
    {
        public int number;
        public float duration = 1.0f;

        float shown;
        int target;
        float step;
        Func<float, string> formatter = (val) => Mathf.Round(val).ToString();

        public void SetFormatter(Func<float, string> formatter)
        {
            this.formatter = formatter;
            Show();
        }

        public void ForceSetNumber(int value)
        {
            number = target = value;
            shown = value;
            Show();
        }

        void Update()
        {
            if (number != target)
            {
                target = number;
                step = Mathf.Abs(number - shown) / duration;
            }
            if (shown == number)
                return;

            // Unscaled, so it counts while the game is paused too.
            float delta = step * Time.unscaledDeltaTime;
            shown = Mathf.Abs(number - shown) <= delta ? number : shown + Mathf.Sign(number - shown) * delta;
            Show();
        }

        void Show()
        {
            GetComponent<Text>().text = formatter(shown);
        }
    }
}
