/*
 * Makes a camera trail a player with smoothed motion and switches between three background objects
 * as the game moves between phases. Awake binds named game events to private handlers and
 * registers them together, and OnDestroy unregisters them. The handlers set shared state: whether
 * following runs, whether vertical motion is frozen, the camera offset, and which background is
 * shown. LateUpdate reads that state every frame to move the camera toward the target plus the
 * offset.
 */
using UnityEngine;
using AlnoLor;

public class FollowCamera : MonoBehaviour
{
    public PlayerController m_target;
    public float m_smoothTime = .3f;

    public GameObject m_normalBG;
    public GameObject m_showBG;
    public GameObject m_rewardBG;

    public Vector3 m_offset;
    Vector3 _velocity;
    LTEventContainer _eventContainer;

    bool _isFollowing = false;
    bool _isOnlyX = false;


    void Awake()
    {
        _eventContainer = new LTEventContainer();
        _eventContainer.BindEvent("RESET_CAMERA", _HandleResetCamera);
        _eventContainer.BindEvent("REWARD_ENTER", _HandleRewardEnter);
        _eventContainer.BindEvent("STOP_PLAYER", _HandlePlayerStop);
        _eventContainer.BindEvent("REWARD_RIDE_ENTER", _HandleRewardRideEnter);
        _eventContainer.BindEvent("REWARD_EXIT", _HandleRewardExit);
        _eventContainer.BindEvent("START_GAME", _HandleStart);
        _eventContainer.BindEvent("GAME_OVER", _HandleStop);
        // Registration happens once, after every binding is added. OnDestroy pairs it with
        // UnRegistAll.
        _eventContainer.RegistAll();
        _isFollowing = false;

        // The serialized fields start as templates and are replaced by instantiated copies
        // parented to the camera. Passing true keeps each copy's world position, and the copies
        // then move with the camera.
        m_normalBG = Object.Instantiate(m_normalBG);
        m_normalBG.transform.SetParent(transform, true);

        m_showBG = Object.Instantiate(m_showBG);
        m_showBG.transform.SetParent(transform, true);

        m_rewardBG = Object.Instantiate(m_rewardBG);
        m_rewardBG.transform.SetParent(transform, true);


        // At start only the normal background is visible.
        m_showBG.SetActive(false);
        m_normalBG.SetActive(true);
        m_rewardBG.SetActive(false);
    }

    void OnDestroy()
    {
        _eventContainer.UnRegistAll();
    }

    void _HandleEnableCamera(object o)
    {
        gameObject.SetActive(true);
    }

    void _HandleDisableCamera(object o)
    {
        gameObject.SetActive(false);
    }

    void _HandlePlayerStop()
    {
        _isFollowing = false;
    }

    void _HandleRewardRideEnter()
    {
        // Parks the camera at its parent's origin and stops following. Only the show background is
        // visible here.
        transform.localPosition = new Vector3(0, 0f, 0);
        _isFollowing = false;


        m_normalBG.SetActive(false);
        m_showBG.SetActive(true);
        m_rewardBG.SetActive(false);
    }

    void _HandleRewardEnter()
    {
        transform.localPosition = new Vector3(0, 5f, 0);
        // Reward mode pulls the camera further back in x (-4 instead of -2) and turns on x-only
        // tracking, so the height stays fixed.
        m_offset = new Vector3(-4f, -3f, 0);
        _isFollowing = true;
        _isOnlyX = true;

        m_normalBG.SetActive(false);
        m_showBG.SetActive(false);
        m_rewardBG.SetActive(true);
    }

    void _HandleRewardExit()
    {
        transform.localPosition = new Vector3(0, 5f, 0);
        m_offset = new Vector3(-2f, -3f, 0);
        _isFollowing = true;
        _isOnlyX = false;

        m_normalBG.SetActive(true);
        m_showBG.SetActive(false);
        m_rewardBG.SetActive(false);
    }

    void _HandleResetCamera(object o)
    {
        // The event payload is cast to Vector3, so any other payload type throws. The offset
        // returns to the default (-2, -3, 0), and the following flags are not changed.
        transform.localPosition = (Vector3)o;
        m_offset = new Vector3(-2f, -3f, 0);
    }


    void _HandleStart(object o)
    {
        // Clearing the SmoothDamp velocity stops speed from an earlier run carrying into the new
        // start.
        _velocity = Vector3.zero;
        _isFollowing = true;
        _isOnlyX = false;
    }

    void _HandleStop(object o)
    {
        _isFollowing = false;
    }

    public void SetOffset(Vector3 offset)
    {
        m_offset = offset;
    }

    /// <summary>
    /// LateUpdate runs after every Update, so the target has already moved this frame when the
    /// camera follows.
    /// </summary>
    void LateUpdate()
    {
        if (!_isFollowing)
        {
            return;
        }
        if (m_target == null)
        {
            return;
        }
        // SmoothDamp eases from the current position toward target plus offset in about 0.3
        // seconds and keeps _velocity between frames. For example, a target at (10, 2, 0) with the
        // default offset gives a goal of (8, -1, 0).
        var targetPos = Vector3.SmoothDamp(transform.position, m_target.transform.position + m_offset, ref _velocity, 0.3f);
        if (_isOnlyX)
        {
            // In x-only mode the smoothed y is replaced by the current y, which drops vertical
            // motion.
            targetPos.y = transform.position.y;
        }
        transform.localPosition = targetPos;
    }
}
