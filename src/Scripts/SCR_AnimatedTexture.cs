/*
 * Swaps the material's main texture through the textures array in a loop, moving to the next frame
 * each time the accumulated step passes 2.
 */
using UnityEngine;

public class SCR_AnimatedTexture : MonoBehaviour
{
    public Texture[] textures;
    public float animSpeed;
    private int currentFrame;
    public Material material;
    private float step;

    // Start is called before the first frame update
    void Start()
    {
        currentFrame = 0;
    }

    void FixedUpdate()
    {
        step += animSpeed * Time.deltaTime;

        // In FixedUpdate deltaTime is the fixed step, so with animSpeed 4 a frame lasts about half
        // a second.
        if(step > 2)
        {
            currentFrame = (currentFrame+1) % textures.Length;
            step = 0;
        }
        material.mainTexture = textures[currentFrame];
    }
}
