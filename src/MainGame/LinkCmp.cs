/*
 * Draws a link from the player to an anchor point and grows it as the player's link data extends.
 * Show activates the link and anchor, hides the player's idle link object on the current side, and
 * collapses the line to its start. Update then places the anchor between the player and the link
 * target by the current-to-full length ratio and stretches the line to it, through either a
 * LineRenderer or two marker transforms. Hide undoes Show. The anchor is detached in Awake and
 * destroyed together with this component.
 */
using UnityEngine;
using AlnoLor;

namespace MainGame
{
    class LineObj : MonoBehaviour
    {
        public Transform startTrans;
        public Transform stopTrans;
    }

    public class LinkCMP : MonoBehaviour
    {
        public bool isLineRender = false;

        public AnchorObj anchorObj;
        public GameObject linkObj;

        [HideInInspector]
        public PlayerController owner;


        public Transform leftLinkStart;
        public Transform rightLinkStart;
        public GameObject leftLinkObj;
        public GameObject rightLinkObj;

        /// <summary>
        /// The start point and the idle object both follow owner.isLeft, so they switch side
        /// whenever that flag changes.
        /// </summary>
        Transform _linkStart
        {
            get
            {
                return owner.isLeft ? leftLinkStart : rightLinkStart;
            }
        }

        public GameObject oldLinkObj
        {
            get
            {
                return owner.isLeft ? leftLinkObj : rightLinkObj;
            }
        }

        private void Awake()
        {
            // Detaching lets the anchor move in world space without following this object's
            // transform.
            anchorObj.transform.parent = null;
            _isShow = false;
        }

        private void OnDestroy()
        {
            if (anchorObj != null)
            {
                Destroy(anchorObj.gameObject);
            }
        }

        public void Hide()
        {
            _isShow = false;
            linkObj.SetActive(false);
            anchorObj.gameObject.SetActive(false);
            leftLinkObj.SetActiveEx(true);
            rightLinkObj.SetActiveEx(true);
        }

        bool _isShow = false;
        Vector3 _targetAnchorPos;
        public void Show(Vector3 anchorPos)
        {
            _isShow = true;
            linkObj.SetActive(true);
            anchorObj.gameObject.SetActive(true);
            oldLinkObj.SetActiveEx(false);
            if (isLineRender)
            {
                var lr = linkObj.GetComponent<LineRenderer>();
                lr.positionCount = 2;
                // Both points start at the link origin, so the line begins with zero length.
                lr.SetPosition(0, _linkStart.transform.position);
                lr.SetPosition(1, _linkStart.transform.position);
            }
            else
            {
                var lobj = linkObj.GetComponent<LineObj>();
                lobj.startTrans.position = _linkStart.transform.position;
                lobj.stopTrans.position = _linkStart.transform.position;
            }
        }

        private void Update()
        {
            if (!_isShow)
            {
                return;
            }
            // A full length of zero is skipped, which also avoids dividing by zero below.
            if (owner.linkData.linkLength == 0f)
            {
                return;
            }
            // The ratio is clamped to 0..1. For example, current 3 of length 6 puts the anchor
            // halfway from the owner's local position to the link target.
            var ratio = Mathf.Clamp01(owner.linkData.currentLinkLength / owner.linkData.linkLength);
            var pos = (owner.linkData.linkPos - owner.transform.localPosition) * ratio + owner.transform.localPosition;
            anchorObj.SetPosition(_linkStart.transform.position, pos);

            if (isLineRender)
            {
                var lr = linkObj.GetComponent<LineRenderer>();
                lr.SetPosition(0, _linkStart.transform.position);
                lr.SetPosition(1, pos);
            }
            else
            {
                var lobj = linkObj.GetComponent<LineObj>();
                lobj.startTrans.position = _linkStart.transform.position;
                lobj.stopTrans.position = pos;
            }
        }
    }
}
