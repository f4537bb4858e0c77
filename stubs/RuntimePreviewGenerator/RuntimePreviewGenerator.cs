// Stand-in for the RuntimePreviewGenerator package: keeps the preview settings src sets; nothing is rendered,
// so a preview is a blank texture of the asked size.
using UnityEngine;

public static class RuntimePreviewGenerator
{
    public static Vector3 PreviewDirection { get; set; } = new Vector3(-1f, -1f, -1f);
    public static Color BackgroundColor { get; set; } = new Color(0.3f, 0.3f, 0.3f, 1f);
    public static bool OrthographicMode { get; set; }

    public static Texture2D GenerateModelPreview(Transform model, int width = 64, int height = 64, bool shouldCloneModel = false, bool shouldIgnoreParticleSystems = true)
        => new Texture2D(width, height);
}
