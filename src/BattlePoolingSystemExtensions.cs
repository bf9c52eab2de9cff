using UnityEngine;

/// <summary>
/// Extension wrappers that let a pooled object be hidden or played directly, for example
/// effect.PlayEffectBattle(20).
/// </summary>
public static class BattlePoolingSystemExtensions
{
    //Destroy Methods to disable gameobject
    public static void DestroyBattleAPS(this GameObject myobject)
    {
        BattlePoolingSystem.DestroyAPS(myobject);
    }

    //Destroy Methods to disable gameobject and move back transform parent to this gameobject
    public static void DestroyBattleAPS(this GameObject myobject, bool backToTransform)
    {
        // Relies on BattlePoolingSystem.Instance being set.
        BattlePoolingSystem.DestroyAPS(myobject, backToTransform);
    }

    //Play method for particle system
    public static void PlayEffectBattle(this GameObject particleEffect, int particlesAmount)
    {
        BattlePoolingSystem.PlayEffect(particleEffect, particlesAmount);
    }

    //Play method for sound
    public static void PlaySoundBattle(this GameObject soundSource)
    {
        BattlePoolingSystem.PlaySound(soundSource);
    }
}
