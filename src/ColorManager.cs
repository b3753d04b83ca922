/*
 * Changes the scene palette every 20 seconds. Each change blends the light material, the camera
 * background and the block material from their current entry to a random next entry over 50
 * frames. The next entry then becomes the current one. shadowColor and shadowBackgroundColor share
 * one pair of indices, so they must have the same length; blockColor has its own pair.
 */
using UnityEngine;

public class ColorManager : ManagerBase
{
    private float shadowTimer;
    private float betweenShadowTimer;
    private float betweenShadowTimerInterval = 20;
    private bool changeShadowColor;

    public Color[] shadowColor;
    public Color[] shadowBackgroundColor;
    public Color[] blockColor;

    public Material lightMaterial;
    public Camera mainCamera;
    public Material blockMaterial;

    private int oldColor;
    private int newColor;

    private int oldBlockColor;
    private int newBlockColor;

    void Start()
    {
        changeShadowColor = false;
        blockMaterial.color = blockColor[0];
        lightMaterial.color = shadowColor[0];
        mainCamera.backgroundColor = shadowBackgroundColor[0];
        oldColor = 0;
        oldBlockColor = 0;

        // The next target is drawn here and can equal the current one, in which case that blend
        // shows no visible change.
        newColor = Random.Range(0, shadowColor.Length);
        newBlockColor = Random.Range(0, blockColor.Length);
    }
    

    void Update()
    {
        betweenShadowTimer += Time.deltaTime;
        if (betweenShadowTimer > betweenShadowTimerInterval)
        {
            // Subtracting the interval keeps the overshoot, e.g. 20.3 s becomes 0.3 s rather than
            // 0.
            betweenShadowTimer = betweenShadowTimer - betweenShadowTimerInterval;
            changeShadowColor = true;
            shadowTimer = 0;
        }

        if (changeShadowColor)
        {
            // The step is per frame, not per second, so a blend takes 50 frames whatever the frame
            // rate.
            shadowTimer += 0.02f;
            lightMaterial.color = Color.Lerp(shadowColor[oldColor], shadowColor[newColor], (shadowTimer));
            mainCamera.backgroundColor = Color.Lerp(shadowBackgroundColor[oldColor], shadowBackgroundColor[newColor], (shadowTimer));
            blockMaterial.color = Color.Lerp(blockColor[oldBlockColor], blockColor[newBlockColor], (shadowTimer));
            if (shadowTimer >= 1)
            {
                changeShadowColor = false;
                oldColor = newColor;
                newColor = Random.Range(0, shadowColor.Length);
                oldBlockColor = newBlockColor;
                newBlockColor = Random.Range(0, blockColor.Length);
            }
        }
    }


}
