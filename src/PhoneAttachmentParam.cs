/*
 * Serializable parameters: an attachment's active flag, placement and rounded shape, and a
 * surface's texture, color and material values.
 */
using UnityEngine;
using System;

[Serializable]
public struct PhoneAttachmentParam
{
    public bool isActive;
    public Vector3 localPos;
    public Vector2 size;
    public float roundness;
    public float smoothness;
}

[Serializable]
public struct PhoneColorParam
{
    public int textureId;
    public Color color;
    public float smoothness;
    public float metallic;
    public Vector4 tilingAndOffset;
}
