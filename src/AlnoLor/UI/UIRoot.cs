/*
 * Creates on first access a root object holding a UI camera and a screen-space camera canvas;
 * screen instances are parented to that canvas's transform. It also shows a placeholder logo on a
 * high sorting order and reports after a fixed delay. Hiding the logo is left to CloseLogo.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace AlnoLor.UI
{
    /// <summary>
    /// 界面根节点: 界面相机, 放界面的画布, 启动Logo
    /// </summary>
    public class UIRoot : MonoBehaviour
    {
        private const float LOGO_TIME = 1f;

        private static UIRoot _instance;
        public static UIRoot instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameObject("UIRoot").AddComponent<UIRoot>();
                    // _Init runs right after AddComponent, so viewParent and uiCamera are set
                    // before any caller uses the instance.
                    _instance._Init();
                }
                return _instance;
            }
        }

        public Camera uiCamera { get; private set; }

        /// <summary>
        /// 界面实例的父节点
        /// </summary>
        public Transform viewParent { get; private set; }

        private GameObject _logoObj;

        private void _Init()
        {
            GameObject cameraObj = new GameObject("UICamera");
            cameraObj.transform.parent = transform;
            uiCamera = cameraObj.AddComponent<Camera>();

            GameObject canvasObj = new GameObject("Canvas");
            canvasObj.transform.parent = transform;
            Canvas canvas = canvasObj.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            canvas.worldCamera = uiCamera;
            viewParent = canvasObj.transform;
        }

        public void StartPlayLogo(Action onPlayed)
        {
            if (_logoObj == null)
            {
                _logoObj = new GameObject("UI_Logo");
                _logoObj.transform.parent = viewParent;
                Canvas canvas = _logoObj.AddComponent<Canvas>();
                canvas.overrideSorting = true;
                // Sorting order 1000 with override sorting draws the logo above screens with a
                // lower sortOrder.
                canvas.sortingOrder = 1000;
                GameObject textObj = new GameObject("text_logo");
                textObj.transform.parent = _logoObj.transform;
                textObj.AddComponent<Text>().text = "LOGO";
            }
            // Calling again reuses the existing logo object.
            _logoObj.SetActive(true);
            // Repeat count 1 makes the timer fire once; the logo stays visible until CloseLogo.
            LTTimeManager.instance.AddTimer(LOGO_TIME, () =>
            {
                if (onPlayed != null)
                {
                    onPlayed();
                }
            }, 1);
        }

        public void CloseLogo(Action onClosed)
        {
            if (_logoObj != null && _logoObj.activeSelf)
            {
                _logoObj.SetActive(false);
            }
            // onClosed runs even if the logo was never created or is already hidden.
            if (onClosed != null)
            {
                onClosed();
            }
        }
    }
}
