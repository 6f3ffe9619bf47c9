using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ServerLinkTests
{
    static ServerLinkTests()
    {
        Environment.SetEnvironmentVariable("PLAYER_PREFS", Path.Combine(Path.GetTempPath(), "tank-tests-" + Environment.ProcessId + ".txt"));
    }

    [Fact]
    public void AdIntervalFromServerIsClamped()
    {
        RecvMsg.RecvNewMsg("<SI|7>");
        Assert.Equal(3, GameDefine.GetInstlInterval());
        RecvMsg.RecvNewMsg("<SI|0><SI|");
        Assert.Equal(2, GameDefine.GetInstlInterval());
        RecvMsg.RecvNewMsg("4>");
        Assert.Equal(4, GameDefine.GetInstlInterval());
    }
}
