// Stands in for the ToJ text effects' ToJShadow: a shadow on a text, state only.
using UnityEngine.UI;

public class ToJShadow : Shadow { }
