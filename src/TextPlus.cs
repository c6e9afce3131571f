/*
 * Draws sprites inline with text: each <(name)> tag whose name is a key of
 * SpriteAsset.SpriteInfoDic becomes spaces in OutputText, and its position is kept in
 * ImageInfoList. SetVerticesDirty rebuilds both before the mesh is redrawn. OnPopulateMesh then
 * lays out the spaced text and passes ImagePlus one sprite-sized quad per tag, anchored on that
 * tag's first character. Tags with unknown names stay in the text as written.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// 图文混排 Text: 文字中的 &lt;(名称)&gt; 由 ImagePlus 画出图集中的同名图片
/// </summary>
public class TextPlus : Text
{
    public ImagePlus ImagePlus;
    private List<ImageInfo> ImageInfoList = new List<ImageInfo>();
    private string OutputText;
    private static readonly Regex TagRegex = new Regex(@"<\((.+?)\)>");

    public override void SetVerticesDirty()
    {
        ImageInfoList.Clear();
        OutputText = TagRegex.Replace(m_Text, match =>
        {
            SpriteInfo spriteInfo;
            if (!SpriteAsset.SpriteInfoDic.TryGetValue(match.Groups[1].Value, out spriteInfo)) return match.Value;

            ImageInfoList.Add(new ImageInfo { Left = match.Index, Right = match.Index + match.Length - 1, SpriteInfo = spriteInfo });
            // Using the same number of spaces as the tag keeps every later character index
            // unchanged, so each saved Left still points at its tag; "<(a)>" becomes five spaces.
            return new string(' ', match.Length);
        });

        base.SetVerticesDirty();
    }

    protected override void OnPopulateMesh(VertexHelper toFill)
    {
        string text_ = m_Text;
        // The base mesh is built from the spaced text, and m_Text is then restored so the text
        // property still holds the tags.
        m_Text = OutputText;
        base.OnPopulateMesh(toFill);
        m_Text = text_;

        List<UIVertex> vertexList = new List<UIVertex>();
        UIVertex vertex = new UIVertex();
        for (int i = 0; i < ImageInfoList.Count; i++)
        {
            SpriteInfo spriteInfo = ImageInfoList[i].SpriteInfo;
            // With four vertices per character, Left * 4 is the first vertex of the tag's first
            // character, which becomes the quad's top-left corner.
            toFill.PopulateUIVertex(ref vertex, ImageInfoList[i].Left * 4);
            Vector3 origin = vertex.position;
            // The sprite keeps its aspect ratio at a height of fontSize: a 64x32 sprite with
            // fontSize 20 gives a 40x20 quad.
            Vector3 size = new Vector3(spriteInfo.Width * fontSize / spriteInfo.Height, fontSize);

            Vector3[] positions = { origin, origin + new Vector3(size.x, 0), origin + new Vector3(size.x, -size.y), origin - new Vector3(0, size.y) };
            for (int j = 0; j < 4; j++)
                vertexList.Add(new UIVertex { position = positions[j], color = Color.white, uv0 = spriteInfo.UvList[j] });
        }

        ImagePlus.UpdateStatus(vertexList.Count > 0, new VertexHelper(), vertexList);
    }
}
