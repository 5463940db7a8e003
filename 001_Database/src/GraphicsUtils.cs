/*
 * Static helpers that draw a textured quad with pass 0 of a material, in an orthographic 0..1
 * space at depth 0.1. Blit first selects the render target and then draws a full quad.
 */
using UnityEngine;

public class GraphicsUtils
{
    public static void Blit(RenderTexture renderTarget, Material mat)
    {
        UnityEngine.Graphics.SetRenderTarget(renderTarget);
        if (renderTarget != null)
        {
            // Marks that the target's old contents are expected to be kept, which stops Unity's
            // restore warning. A null target skips this.
            renderTarget.MarkRestoreExpected();
        }
        RenderQuad(mat);
    }

    public static void RenderQuad(Material mat)
    {
        GL.PushMatrix();
        GL.LoadOrtho();
        mat.SetPass(0);
        GL.Begin(GL.QUADS);
        GL.TexCoord2(0f, 1f);
        GL.Vertex3(0f, 1f, 0.1f);
        GL.TexCoord2(1f, 1f);
        GL.Vertex3(1f, 1f, 0.1f);
        GL.TexCoord2(1f, 0f);
        GL.Vertex3(1f, 0f, 0.1f);
        GL.TexCoord2(0f, 0f);
        GL.Vertex3(0f, 0f, 0.1f);
        GL.End();
        GL.PopMatrix();
    }

    public static void RenderQuad(Material mat, Rect src, Rect dest)
    {
        GL.PushMatrix();
        GL.LoadOrtho();
        mat.SetPass(0);
        GL.Begin(GL.QUADS);
        GL.TexCoord2(0f, 1f);
        // The quad's corners are the src rect divided by the dest size, while the texture
        // coordinates always span 0..1. For example, src (0,0,512,256) on a 1024x512 dest covers
        // the bottom-left quarter. Only dest's width and height are used.
        GL.Vertex3(src.xMin / dest.width, src.yMax / dest.height, 0.1f);
        GL.TexCoord2(1f, 1f);
        GL.Vertex3(src.xMax / dest.width, src.yMax / dest.height, 0.1f);
        GL.TexCoord2(1f, 0f);
        GL.Vertex3(src.xMax / dest.width, src.yMin / dest.height, 0.1f);
        GL.TexCoord2(0f, 0f);
        GL.Vertex3(src.xMin / dest.width, src.yMin / dest.height, 0.1f);
        GL.End();
        GL.PopMatrix();
    }
}
