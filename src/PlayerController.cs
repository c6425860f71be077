/*
 * Controls one player object. In Update the main player reads mouse button 0 as the press, and
 * while linked the body can turn to face the link point. Raycasts against the ceiling layer choose
 * the link point and length, and trigger contact with ceiling or floor layers sets a collision
 * flag. During play, touching coins, energy and fish updates the game manager, plays a sound and a
 * pooled effect, and hides the pickup. Player and mount models are swapped through shop-item
 * events.
 */
using AlnoLor;
using AlnoLor.Res;
using MainGame;
using UnityEngine;

/// <summary>
/// 绳子的连接点
/// </summary>
public class LinkData
{
    public Vector3 linkPos;
    public float linkLength;
    /// <summary>
    /// CheckRaycast resets this to 0 each time while linkLength holds the full distance to the
    /// point.
    /// </summary>
    public float currentLinkLength;
}

/// <summary>
/// 玩家: the press, the link to the ceiling, the hits and pickups, the player and mount models
/// </summary>
public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Reach of a directed link ray and of the straight-up fallback ray, and how far below the
    /// ceiling the player is placed, in world units.
    /// </summary>
    private const float MAX_LINK_DISTANCE = 8f;
    private const float MAX_UP_DISTANCE = 30f;
    private const float HANG_DISTANCE = 4f;

    public LinkCMP linkCmp;
    public Transform playerRoot;
    public Transform rideRoot;
    public ParticleSystem linkParticle;
    [SerializeField]
    LayerMask _upLayer;
    [SerializeField]
    LayerMask _downLayer;

    [HideInInspector]
    public bool isCollision;
    [HideInInspector]
    public bool isIdle;
    [HideInInspector]
    public bool isLinked;
    [HideInInspector]
    public bool isPressed;
    [HideInInspector]
    public bool isLeft;
    [HideInInspector]
    public bool isMainPlayer;
    [HideInInspector]
    public bool autoRotate;
    [HideInInspector]
    public Vector3 velocity;
    [HideInInspector]
    public float cacheScale = 1f;
    [HideInInspector]
    public int lastLinkX;

    public LinkData linkData = new LinkData();

    public int AUDIO_DEAD_ID { get; private set; }
    public int AUDIO_MOVE1_ID { get; private set; }
    public int AUDIO_MOVE2_ID { get; private set; }
    public int AUDIO_PRELINK_ID { get; private set; }

    private GameObject _playerModel;
    private GameObject _rideModel;
    private EPlayerRideState _rideState;
    private LTEventContainer _eventContainer;

    private void Awake()
    {
        linkCmp.owner = this;
        _eventContainer = new LTEventContainer();
        // The events carry a ShopItem; a payload of another type becomes null and the loaders
        // ignore it.
        _eventContainer.BindEvent("REPLACE_PLAYER", (o) => { LoadPlayer(o as ShopItem); });
        _eventContainer.BindEvent("REPLACE_RIDE", (o) => { LoadRide(o as ShopItem); });
        _eventContainer.RegistAll();
    }

    private void OnDestroy()
    {
        _eventContainer.UnRegistAll();
    }

    private void Update()
    {
        if (isMainPlayer)
        {
            isPressed = Input.GetMouseButton(0);
        }
        if (autoRotate && isLinked)
        {
            var dir = linkData.linkPos - transform.position;
            // SignedAngle from up gives the z rotation that points the local up axis at the link
            // point, positive counter-clockwise.
            transform.rotation = Quaternion.Euler(0, 0, Vector2.SignedAngle(Vector2.up, dir));
        }
    }

    public void Reset()
    {
        // Returns to an unlinked, upright state with the mount hidden; loaded models and audio ids
        // are kept.
        isCollision = false;
        isLinked = false;
        isLeft = false;
        velocity = Vector3.zero;
        cacheScale = 1f;
        transform.rotation = Quaternion.identity;
        linkCmp.Hide();
        SwitchRide(EPlayerRideState.NO_RIDE);
    }

    /// <summary>
    /// 放在天花板下方一根绳子的距离
    /// </summary>
    public void AdjustHeight()
    {
        var pos = transform.position;
        var up = Physics2D.Raycast(pos, Vector2.up, MAX_LINK_DISTANCE, _upLayer);
        // Without a ceiling within link reach, the position is left unchanged.
        if (!up)
            return;
        var down = Physics2D.Raycast(pos, Vector2.down, MAX_LINK_DISTANCE, _downLayer);
        pos.y = up.point.y - HANG_DISTANCE;
        // Example: ceiling at y 10 and floor at y 7 give 6, which is below 8, so the player is
        // centred at 8.5 instead.
        if (down && pos.y < down.point.y + 1f)
            pos.y = (up.point.y + down.point.y) / 2f;
        transform.position = pos;
    }

    /// <summary>
    /// 朝一个方向找天花板, 够不着就找正上方, 设置连接点
    /// </summary>
    public void CheckRaycast(Vector2 dir)
    {
        Vector2 from = transform.position;
        var hit = Physics2D.Raycast(from, dir, MAX_LINK_DISTANCE, _upLayer);
        if (!hit)
        {
            dir = Vector2.up;
            hit = Physics2D.Raycast(from, dir, MAX_UP_DISTANCE, _upLayer);
        }
        // If even the upward ray misses, the point is placed at link reach straight up, not at the
        // longer upward range.
        Vector2 point = hit ? hit.point : from + dir.normalized * MAX_LINK_DISTANCE;
        linkData.linkPos = point;
        linkData.linkLength = Vector2.Distance(from, point);
        linkData.currentLinkLength = 0;
    }

    public void PlayParticle()
    {
        if (linkParticle != null)
            linkParticle.Play();
    }

    public void LoadPlayer(ShopItem item)
    {
        if (item == null)
            return;
        AUDIO_PRELINK_ID = item.playerConfig.swing_audio;
        AUDIO_MOVE1_ID = item.playerConfig.move_audio;
        AUDIO_MOVE2_ID = item.playerConfig.move2_audio;
        AUDIO_DEAD_ID = item.playerConfig.dead_audio;
        GlobalUnit.audioManager.PreloadAudios(AUDIO_PRELINK_ID, AUDIO_MOVE1_ID, AUDIO_MOVE2_ID, AUDIO_DEAD_ID);
        _playerModel = _ReplaceModel(_playerModel, item.prefabPath, playerRoot);
    }

    public void LoadRide(ShopItem item)
    {
        if (item == null)
            return;
        _rideModel = _ReplaceModel(_rideModel, item.rideData.modelPath, rideRoot);
        _rideModel.transform.localPosition = item.rideData.position;
        _rideModel.transform.localEulerAngles = item.rideData.rotation;
        _rideModel.transform.localScale = item.rideData.scale;
        // Reapplying the stored ride state keeps the new mount hidden when the player currently
        // has no ride.
        SwitchRide(_rideState);
    }

    public void SwitchRide(EPlayerRideState state)
    {
        _rideState = state;
        rideRoot.gameObject.SetActive(state != EPlayerRideState.NO_RIDE);
    }

    private GameObject _ReplaceModel(GameObject old, string path, Transform parent)
    {
        // Only the previous model is destroyed; the new one is instantiated under parent at its
        // local origin.
        if (old != null)
            Destroy(old);
        var model = Instantiate(LTABLoader.instance.LoadDataImmediate<GameObject>(path), parent);
        model.transform.localPosition = Vector3.zero;
        return model;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        var otherObj = other.gameObject;
        // Shifting 1 by the object's layer and masking with both layer masks tests whether it is
        // ceiling or floor.
        if (((_upLayer | _downLayer) & (1 << otherObj.layer)) != 0)
        {
            // Idle players ignore terrain contact; this test comes before the game-state check, so
            // it also applies outside play.
            if (!isIdle)
                isCollision = true;
            return;
        }
        if (GameManager.instance.eState != EGameState.GAME)
            return;
        var coin = otherObj.GetComponent<GameCoin>();
        if (coin != null)
        {
            if (coin.coinType == GameCoin.ECoinType.COIN)
            {
                GameManager.instance.AddToken(GlobalUnit.gameConfig.coinAddCount);
                // Random.Range with ints excludes the upper bound, so the id is EAT_COIN_1 minus
                // 0, 1 or 2.
                GlobalUnit.audioManager.PlayOneShot(AudioIDs.EAT_COIN_1 - Random.Range(0, 3));
                // A copy without GameCoin and with FlyCoin is spawned, while the original is
                // hidden below.
                var fly = Instantiate(otherObj, otherObj.transform.position, otherObj.transform.rotation);
                Destroy(fly.GetComponent<GameCoin>());
                fly.AddComponent<FlyCoin>();
            }
            else
            {
                GameManager.instance.AddEnergy(GlobalUnit.gameConfig.energyAddCount);
                GlobalUnit.audioManager.PlayOneShot(AudioIDs.EAT_ENERGY);
            }
            _PlayEffect("cjb", otherObj.transform.position);
            otherObj.SetActive(false);
            return;
        }
        var fish = otherObj.GetComponent<GameRaceFish>();
        if (fish != null)
        {
            GameManager.instance.EatFish(fish.chestType);
            GlobalUnit.audioManager.PlayOneShot(AudioIDs.EAT_FISH);
            _PlayEffect("dise", otherObj.transform.position);
            otherObj.SetActive(false);
        }
    }

    private void _PlayEffect(string key, Vector3 position)
    {
        var effect = AlnoLorObjPool.instance.GetObj(key);
        // The pooled effect is deactivated, detached and moved before being activated again, so it
        // appears at the pickup's world position and not under its previous parent.
        effect.SetActive(false);
        effect.transform.SetParent(null);
        effect.transform.position = position;
        effect.SetActive(true);
    }
}
