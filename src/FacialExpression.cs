/*
 * Sets the facial expression by moving the vertical texture offset of the mouth and eye materials
 * to preset rows, and resets both to row zero on quit.
 */
using UnityEngine;

public class FacialExpression : MonoBehaviour
{
    public Material matMouth;
    public Material matEyes;

    public float[] mouthOffset = new float[3] { 0.000f, 0.500f, 0.750f };
    public float[] eyesOffset = new float[4] { 0.000f, -0.125f, -0.250f, -0.375f };

    private void OnApplicationQuit()
    {
        OffsetMouth(0);
        OffsetEyes(0);
    }
    public void OffsetMouth(int val)
    {
        // val indexes mouthOffset directly, so it must be 0 to 2 or the access throws.
        matMouth.mainTextureOffset = new Vector2(0.0f, mouthOffset[val]);
    }
    public void OffsetEyes(int val)
    {
        matEyes.mainTextureOffset = new Vector2(0.0f, eyesOffset[val]);
    }
}
