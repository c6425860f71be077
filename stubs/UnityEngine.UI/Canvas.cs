// Stands in for Unity's Canvas: the sort order and render settings of a UI root; the text screen prints canvases.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceCamera }

    public sealed class Canvas : Behaviour
    {
        public int sortingOrder;
        public bool overrideSorting;
        public RenderMode renderMode;
        public Camera worldCamera;
    }
}
