/*
 * UI helpers: a scene loader triggered by a key, a scene-loading method for UI events, and the
 * single dialogue Textbox. Show stores the callback, fills and sizes the box, and plays the
 * opening animation. A later E or Space press calls Hide, which plays the closing animation. Done
 * runs the stored callback that lets items and the player continue.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using RENDAREL.ScriptableObject;

namespace RENDAREL.UIElement
{
    public class LoadSceneOnKeyPress : MonoBehaviour
    {
        public string sceneName;
        public KeyCode key;

        private void Update()
        {
            if (Input.GetKeyDown(key))
            {
                SceneManager.LoadScene(sceneName);
            }
        }
    }

    public class Restart : MonoBehaviour
    {
        public void LoadScene(string sceneName)
        {
            SceneManager.LoadScene(sceneName);
        }
    }

    public class Textbox : MonoBehaviour
    {
        /// <summary>
        /// Set by the first Textbox to wake; duplicates remove only their own component.
        /// </summary>
        public static Textbox Instance { get; private set; }

        public RectTransform rect;
        public Animator animator;
        public TextMeshProUGUI textElement;
        private Action _callback;
        public AudioClip openSfx;
        public AudioClip closeSfx;

        private bool isShowing;
        private int ShowFrame;

        void Awake()
        {
            if(Instance != null)
            {
                DestroyImmediate(this);
            }
            else
            {
                Instance = this;
            }
        }

        public void Show(TextElement textinfo, Action callback)
        {
            // Recorded so that Update ignores keys for two frames, which stops the press that
            // opened the box from also closing it: a box shown at frame 100 accepts keys from
            // frame 103.
            ShowFrame = Time.frameCount;
            RENDAREL.Sound.SfxController.Instance.Play(openSfx);
            
            isShowing = true;
            _callback = callback;
            textElement.text = textinfo.text;
            rect.sizeDelta = new Vector2(textinfo.textboxWidth, textinfo.textboxheight);
            animator.Play("OpenTextBox");
        }

        private void Update()
        {
            if(ShowFrame + 2 < Time.frameCount && isShowing)
            {
                if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.E))
                {
                    Hide();
                }
            }
        }

        public void Hide()
        {
            // Stops a repeated Hide from replaying the close sound and animation.
            if (!isShowing) return;

            isShowing = false;
            RENDAREL.Sound.SfxController.Instance.Play(closeSfx);
            animator.Play("CloseTextBox");
        }

        public void Done()
        {
            _callback?.Invoke();
        }
    }
}
