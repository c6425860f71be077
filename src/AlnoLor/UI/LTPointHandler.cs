using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace AlnoLor.UI
{
    /// <summary>
    /// 把按下/抬起事件转给回调
    /// </summary>
    public class LTPointHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public Action<PointerEventData> onPointerDown;
        public Action<PointerEventData> onPointerUp;

        public void OnPointerDown(PointerEventData eventData)
        {
            if (onPointerDown != null)
            {
                onPointerDown(eventData);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (onPointerUp != null)
            {
                onPointerUp(eventData);
            }
        }
    }
}
