/*
 * Covers Persian.Convert's shaping and ordering, DataStorage's defaults and reset, and
 * PoolManager's reuse of pooled objects. Host and DataStorage hold static state that each test
 * resets first, so the assembly attribute runs tests one at a time and keeps them from sharing
 * that state.
 */
using Skill.Framework.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PersianTests
{
    [Fact]
    public void ShapesJoinedWordsAndReversesThem()
    {
        // The game's own shaped popup text, from its plain letters.
        Assert.Equal("ﺪﯾﺭﺍﺪﻧ ﯽﻓﺎﻛ ﻪﻜﺳ", Persian.Convert("سكه كافی ندارید"));
        // Lam and alef take their ligature ("try later").
        Assert.Equal("ﺪﯿﻨﻛ ﺵﻼﺗ ﺍﺪﻌﺑ ﺎﻔﻄﻟ", Persian.Convert("لطفا بعدا تلاش كنید"));
    }

    [Fact]
    public void LatinRunsKeepTheirOrderInAPersianLine()
    {
        // The Latin run with its digit keeps its order and leads the line, and the shaped Persian
        // word follows it.
        Assert.Equal("Unity 5 \uFEE1\uFEFC\uFEB3", Persian.Convert("سلام Unity 5"));
    }

    [Fact]
    public void EmptyTextStaysEmpty()
    {
        Assert.Equal("", Persian.Convert(""));
    }
}

public class DataStorageTests
{
    [Fact]
    public void DefaultsOnFirstReadThenSetGetAndReset()
    {
        // A read after Reset yields the defaults, 15 fuel and a volume of 1; after the second
        // Reset the fuel set to 3 is 15 again and the set string reads empty.
        DataStorage.Reset();
        Assert.Equal(15, DataStorage.GetIntData(DataStorage.DataNames.fuel));
        Assert.Equal(1f, DataStorage.GetFloatData(DataStorage.DataNames.sfxVolume));
        DataStorage.SetIntData(DataStorage.DataNames.fuel, 3);
        DataStorage.SetStringData("name", "heli");
        Assert.Equal(3, DataStorage.GetIntData(DataStorage.DataNames.fuel));
        Assert.Equal("heli", DataStorage.GetStringData("name"));
        DataStorage.Reset();
        Assert.Equal(15, DataStorage.GetIntData(DataStorage.DataNames.fuel));
        Assert.Equal("", DataStorage.GetStringData("name"));
    }
}

public class PoolManagerTests
{
    [Fact]
    public void ReturnedObjectIsHandedOutAgainAndStrangersAreRefused()
    {
        Host.Reset();
        GameObject prefab = null;
        Host.Build(() =>
        {
            prefab = new GameObject("bullet");
            prefab.AddComponent<PoolObject>();
            Host.MakeAsset(prefab);
            new GameObject("PoolManager").AddComponent<PoolManager>();
        });
        // Fetch on an empty pool makes an active instance at (1, 2, 3), and Drawn takes it back
        // and deactivates it. The next Fetch hands that one out again, and a third Fetch, while it
        // is still out, gets a new one.
        PoolObject first = PoolManager.Fetch(prefab.GetComponent<PoolObject>(), new Vector3(1, 2, 3), Quaternion.identity);
        Assert.True(first.gameObject.activeSelf);
        Assert.Equal(new Vector3(1, 2, 3), first.transform.position);
        Assert.True(PoolManager.Drawn(first));
        Assert.False(first.gameObject.activeSelf);
        PoolObject again = PoolManager.Fetch(prefab.GetComponent<PoolObject>(), Vector3.zero, Quaternion.identity);
        Assert.Same(first, again);
        Assert.NotSame(again, PoolManager.Fetch(prefab.GetComponent<PoolObject>(), Vector3.zero, Quaternion.identity));

        // An object that never came from the pool is refused and stays active.
        PoolObject stranger = new GameObject("stranger").AddComponent<PoolObject>();
        Assert.False(PoolManager.Drawn(stranger));
        Assert.True(stranger.gameObject.activeSelf);
    }
}
