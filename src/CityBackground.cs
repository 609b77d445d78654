/*
 * Fades background layers and blends the grid tint, fog and light colors by the followed
 * transform's z. Each background has a threshold in transitionDistances, and its alpha rises from
 * 0 at the threshold to 1 at transitionLength before it. The first threshold still ahead of z
 * picks which pair of colors the grid, fog and lights blend between. The color arrays are indexed
 * up to backgrounds.Length - 1.
 */
using UnityEngine;

public class CityBackground : MonoBehaviour 
{
	public Transform transformToFollow;
	public float transitionLength = 5f;

	public Renderer[] backgrounds;
    public MeshRenderer mapGrid;
	public Light leftLight;
	public Light rightLight;
	
	public Color[] gridColors;
    public Color[] fogColors;
	public Color[] leftLightColors;
	public Color[] rightLightColors;
	
	public float[] transitionDistances;

	int _tintProperty;

    void OnEnable()
    {
		// The cached id saves a name lookup on every SetColor call in Update.
		_tintProperty = Shader.PropertyToID("_TintColor");
    }

    void Update()
    {
        float z = transformToFollow.position.z;
        for(int i = 0; i < backgrounds.Length; i++)
        {
            Color color = backgrounds[i].material.color;
            
            if(z < transitionDistances[i])
            {
                // Example: threshold 100, length 5 and z 97 give (100 - 97) / 5 = 0.6; z 90 gives
                // 2, clamped to 1.
                color.a = Mathf.Clamp((transitionDistances[i] - z) / transitionLength, 0f, 1f);
            }
            else
            {
				color.a = 0;
            }
            
            backgrounds[i].material.color = color;
        }

        for(int i = 0; i < backgrounds.Length; i++)
        {
            // Because of the break below, only the first background whose threshold is ahead
            // drives the colors; past all thresholds the colors keep their last values.
            if(z < transitionDistances[i])
            {
                float amount = Mathf.Clamp((transitionDistances[i] - z) / transitionLength, 0f, 1f);

                if(i < backgrounds.Length - 1)
				{
					// amount 1, well before the threshold, gives color i; amount 0, at the
					// threshold, gives color i + 1.
					mapGrid.material.SetColor(_tintProperty, Color.Lerp(gridColors[i + 1], gridColors[i], amount));
					RenderSettings.fogColor = Color.Lerp(fogColors[i + 1], fogColors[i], amount);
					leftLight.color = Color.Lerp(leftLightColors[i + 1], leftLightColors[i], amount);
					rightLight.color = Color.Lerp(rightLightColors[i + 1], rightLightColors[i], amount);
				}
				else
				{
					// The last background has no next entry, so it blends from the previous one.
					mapGrid.material.SetColor(_tintProperty, Color.Lerp(gridColors[i - 1], gridColors[i], amount));
					RenderSettings.fogColor = Color.Lerp(fogColors[i - 1], fogColors[i], amount);
					leftLight.color = Color.Lerp(leftLightColors[i - 1], leftLightColors[i], amount);
					rightLight.color = Color.Lerp(rightLightColors[i - 1], rightLightColors[i], amount);
				}
            
                break;
            }
        }
    }
}
