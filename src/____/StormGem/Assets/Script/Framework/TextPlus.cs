using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 图文混排 Text: 文字中的 &lt;(名称)&gt; 由 ImagePlus 画出图集中的同名图片
/// </summary>
public class TextPlus : Text
{
    public ImagePlus ImagePlus;
}
