using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is static: one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's scene afresh and drives it with the example's commands.</summary>
public static class Play
{
    public static void Start()
    {
        Time.timeScale = 1;
        Engine.log.Clear();
        Input.SetMouse(new Vector3(0, 0, 0), false);
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Human"), LayerMask.NameToLayer("Ball"), false);
        Host.Start();
    }

    /// <summary>Japan against Mexico, kicked off.</summary>
    public static void Match()
    {
        Start();
        Do("OnSelectTeamClick 14", "StartGame");
    }

    public static string Do(params string[] commands)
    {
        return string.Concat(commands.Select(Host.Do));
    }

    public static Rigidbody Ball
    {
        get { return global::Ball.share.GetComponent<Rigidbody>(); }
    }

    /// <summary>Holds the ball still where it is put, so that it stays out of play.</summary>
    public static void Hold(float x, float y)
    {
        Ball.useGravity = false;
        Ball.velocity = new Vector3(0, 0, 0);
        Ball.transform.position = new Vector3(x, y, 0);
    }

    /// <summary>The hit tips that follow a Player or AI.</summary>
    public static Text Tips(Component who)
    {
        return who.GetComponent<UIFollow>().recTransform.GetComponent<Text>();
    }

    /// <summary>Lifts the ball away for a frame, then puts it on the head of a Player or AI for a frame: a new contact.</summary>
    public static void Touch(Component who)
    {
        Vector3 at = who.transform.position;
        Hold(at.x, 3);
        Do("wait 0.01");
        Hold(at.x, at.y + 0.9f);
        Do("wait 0.01");
    }

    public static string Clock
    {
        get { return GameManager.share.text_time.text; }
    }

    public static bool Heard(string entry)
    {
        return Engine.log.Contains(entry);
    }
}
