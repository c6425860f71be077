/*
 * Exercises the UI layer directly rather than through scripts. It covers UISeeker lookups in a
 * loaded prefab, the toast's slide and timing under HostLoop, and the notice queue driven by event
 * notifications and HostInput clicks. The Engine collection keeps xUnit from running these tests
 * in parallel with others in the same collection.
 */
using AlnoLor;
using AlnoLor.Res;
using AlnoLor.UI;
using MainGame;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[Collection("Engine")]
public class UITests
{
    /// <summary>
    /// A path resolves to null when the node doesn't exist or lacks the requested component. For
    /// example, a text node asked for a Button returns null.
    /// </summary>
    [Fact]
    public void UISeekerFindsNodesAndComponentsByPath()
    {
        var root = LTABLoader.instance.LoadDataImmediate<GameObject>("Assets/data/ui/ui_notice.prefab").transform;
        var seeker = new UISeeker(root);
        Assert.Same(root.GetChild(0).gameObject, seeker.SeekUI<GameObject>("*img_bg"));
        Assert.Equal("NOTICE", seeker.SeekUI<Text>("*img_bg/*text_title").text);
        Assert.NotNull(seeker.SeekUI<Button>("*img_bg/*btn_ok"));
        Assert.Null(seeker.SeekUI<Button>("*img_bg/*text_title"));
        Assert.Null(seeker.SeekUI<GameObject>("*img_bg/*missing"));
    }

    /// <summary>
    /// The toast starts at x 1000 and slides to 0 within 0.5 s. A repeat at 0.5 s resets its timer:
    /// it is still shown 1.8 s after the repeat and hidden 0.6 s later, back at 1000.
    /// </summary>
    [Fact]
    public void ToastSlidesInStaysWhileRepeatedAndHidesAfterItsTime()
    {
        var toast = UIManager.instance.Get<UI_Toast>();
        LTEventCenter.SendNotify("OPEN_TOAST_UI", "first");
        var root = toast.img_bg.transform.parent.gameObject;
        Assert.Equal("UI_Toast", root.name);
        Assert.True(root.activeSelf);
        Assert.Equal("first", toast.text_content.text);
        Assert.Equal(1000f, toast.img_bg.rectTransform.anchoredPosition.x);

        HostLoop.RunSeconds(0.5f);
        Assert.Equal(0f, toast.img_bg.rectTransform.anchoredPosition.x);
        LTEventCenter.SendNotify("OPEN_TOAST_UI", "second");
        Assert.Equal("second", toast.text_content.text);
        HostLoop.RunSeconds(1.8f);
        Assert.True(root.activeSelf);
        Assert.Equal(0f, toast.img_bg.rectTransform.anchoredPosition.x);

        HostLoop.RunSeconds(0.6f);
        Assert.False(root.activeSelf);
        Assert.Equal(1000f, toast.img_bg.rectTransform.anchoredPosition.x);

        LTEventCenter.SendNotify("OPEN_TOAST_UI", "third");
        Assert.True(root.activeSelf);
        Assert.Equal("third", toast.text_content.text);
        HostLoop.RunSeconds(3f);
        Assert.False(root.activeSelf);
    }

    /// <summary>
    /// The notice sent second is shown first, and the queued unlock notice appears with its SKIN
    /// UNLOCKED title once that one closes. Closing the last one hides the root.
    /// </summary>
    [Fact]
    public void ClosingANoticeOpensTheNextQueuedOne()
    {
        var notice = UIManager.instance.Get<UI_Notice>();
        LTEventCenter.SendNotify("NEW_ITEM_UNLOCKED", "skin A");
        LTEventCenter.SendNotify("OPEN_UI_Notice", new NoticeData { title = "T", content = "hello" });
        var root = notice.img_bg.transform.parent.gameObject;
        Assert.True(root.activeSelf);
        Assert.Equal(("T", "hello"), (notice.text_title.text, notice.text_content.text));

        Assert.True(HostInput.Click("UI_Notice/*img_bg/*btn_ok"));
        Assert.True(root.activeSelf);
        Assert.Equal(("SKIN UNLOCKED", "skin A"), (notice.text_title.text, notice.text_content.text));

        Assert.True(HostInput.Click("UI_Notice/*img_bg/*btn_ok"));
        Assert.False(root.activeSelf);
    }
}
