/*
 * Checks small shared helpers: the Utils child lookup, layer setting and math, rotation about an
 * axis in QuaTools, the one-time Warning log, and an effect that rotates by itself.
 */
using System.Collections.Generic;
using RootMotion;
using UnityEngine;
using Xunit;

public class HelperTests
{
    [Fact]
    public void UtilsFindsChildrenSetsLayersAndComputes()
    {
        TestGame.Empty();
        GameObject root = null, deep = null;
        Host.LoadScene(() =>
        {
            root = new GameObject("Root");
            GameObject a = new GameObject("BodyA");
            a.transform.parent = root.transform;
            deep = new GameObject("BodyDeep");
            deep.transform.parent = a.transform;
        });

        // The lookup searches the whole subtree by default. With the third argument false it does
        // not find a grandchild, and with the fourth false the partial name Deep still matches
        // BodyDeep.
        Assert.Same(deep, Utils.GetChildByName(root, "BodyDeep"));
        Assert.Null(Utils.GetChildByName(root, "BodyDeep", false));
        Assert.Same(deep, Utils.GetChildByName(root, "Deep", true, false));
        // SetLayer changes the descendants but leaves the root's own layer at 0.
        Utils.SetLayer(root, 9);
        Assert.Equal(0, root.layer);
        Assert.Equal(9, deep.layer);

        // A quarter turn moves (1,0) to (0,1) in the xy plane and keeps z at 5.
        Vector3 r = Utils.RotateVector(new Vector3(1f, 0f, 5f), Mathf.PI / 2f);
        Assert.Equal(0f, r.x, 4);
        Assert.Equal(1f, r.y, 4);
        Assert.Equal(5f, r.z);
        Assert.Equal(50f, Utils.RelPrecent(50f, 75f), 3);
        Assert.Equal(150f, Utils.ValuePrecent(200f, 25f), 3);
        Assert.Equal("Hello", Utils.ConvertCapitalWord("hELLO"));
        Assert.EndsWith("/StreamingAssets/", Utils.GetStreamingAssets());
    }

    [Fact]
    public void QuaToolsTurnsAroundTheGivenAxis()
    {
        // Turning forward toward right about the down axis must bring forward onto +x.
        Quaternion q = QuaTools.FromToAroundAxis(Vector3.forward, Vector3.right, Vector3.down);
        Vector3 turned = q * Vector3.forward;
        Assert.Equal(1f, turned.x, 3);

        Quaternion space = Quaternion.Euler(0f, 90f, 0f), rotation = Quaternion.Euler(30f, 0f, 0f);
        Quaternion convert = QuaTools.GetAxisConvert(space, rotation);
        // Applying the convert obtained from (space, rotation) back to rotation must give space
        // again; Unity's quaternion equality allows small float error.
        Assert.True(QuaTools.ConvertAxis(rotation, convert) == space);
    }

    [Fact]
    public void WarningLogsOnlyTheFirstMessage()
    {
        TestGame.Empty();
        List<string> logged = new List<string>();
        // After the reset only the first message reaches its logger, and the second is dropped.
        Warning.Log("first", (m) => logged.Add(m));
        Warning.Log("second", (m) => logged.Add(m));
        Assert.Equal(new[] { "first" }, logged);
    }

    [Fact]
    public void AutoRotateTurnsBySpeedPerSecond()
    {
        TestGame.Empty();
        CFX2_AutoRotate rotate = null;
        Host.LoadScene(() => rotate = new GameObject("Effect").AddComponent<CFX2_AutoRotate>());
        Host.RunSeconds(1f);
        // One second of default rotation must give about 40° about y.
        Assert.InRange(rotate.transform.eulerAngles.y, 39f, 41.5f);
    }
}
