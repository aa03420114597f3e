using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is static: one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's scene afresh and drives it with the example's commands.</summary>
public static class Play
{
    public static void Start()
    {
        Time.timeScale = 1;
        Input.SetMouse(new Vector3(0, 0, 0), false);
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Human"), LayerMask.NameToLayer("Ball"), false);
        Host.Start();
        Engine.log.Clear();
    }

    public static string Do(params string[] commands)
    {
        return string.Concat(commands.Select(Host.Do));
    }
}
