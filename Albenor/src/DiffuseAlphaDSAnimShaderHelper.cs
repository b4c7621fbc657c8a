/*
 * Writes cutOff into the _Cutoff property of this object's particle renderer material every frame,
 * so the value can change while running.
 */
using UnityEngine;

public class DiffuseAlphaDSAnimShaderHelper : MonoBehaviour
{

    private ParticleSystemRenderer particleRender;
    public float cutOff = 0.5f;

    void Awake()
    {
        particleRender = GetComponent<ParticleSystemRenderer>();
    }

    void Start()
    {

    }

    void Update()
    {
        if (particleRender != null)
        {
            particleRender.material.SetFloat("_Cutoff", cutOff);
        }
    }
}
