/*
 * Extension methods that switch a particle system's emission on or off, and read or write its rate
 * through the rate curve's constantMax.
 */
using UnityEngine;

public static class ParticleSystemExtension
{
    public static void EnableEmission(this ParticleSystem particleSystem, bool enabled)
    {
        // The module struct still drives the system it came from, so setting enabled on the local
        // copy takes effect.
        var emission = particleSystem.emission;
        emission.enabled = enabled;
    }

    public static float GetEmissionRate(this ParticleSystem particleSystem)
    {
        return particleSystem.emission.rate.constantMax;
    }

    public static void SetEmissionRate(this ParticleSystem particleSystem, float emissionRate)
    {
        var emission = particleSystem.emission;
        // The rate curve is a value type: it is copied, changed and assigned back, since changing
        // the copy alone would not apply.
        var emissionRateOverTime = emission.rate;
        emissionRateOverTime.constantMax = emissionRate;
        emission.rate = emissionRateOverTime;
    }
}
