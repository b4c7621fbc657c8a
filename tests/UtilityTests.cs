/*
 * Tests for a set of helper utilities: string cleaning, the keyed list cache, pending-state
 * aggregation, the GameObject pool, the key-based component linker and trie nodes. Two nested
 * helpers stand in for collaborators. PoolWatcher counts the spawn and despawn messages that
 * pooled objects receive, and Flag is a settable IPending whose changes the container must relay.
 * Tests that create GameObjects destroy them at the end.
 */
using System.Collections.Generic;
using Albenor.Tokenizer;
using UnityEngine;
using Xunit;

public class UtilityTests
{
    /// <summary>
    /// Counts the pool's spawn and despawn notifications; the methods are private and never called
    /// here, so they are reached by name through Unity messaging.
    /// </summary>
    private class PoolWatcher : MonoBehaviour
    {
        public int spawned;
        public int despawned;

        void OnSpawned()
        {
            spawned++;
        }

        void OnDespawned()
        {
            despawned++;
        }
    }

    /// <summary>
    /// Minimal IPending whose state the test flips by hand. Set raises OnPendingStateChange on
    /// every call, even when the value is unchanged, but only while a handler is attached.
    /// </summary>
    private class Flag : IPending
    {
        public event AlbenorBoolDele OnPendingStateChange;
        private bool _pending;

        public bool HavePending
        {
            get { return _pending; }
        }

        public void Set(bool pending)
        {
            _pending = pending;
            if (OnPendingStateChange != null)
            {
                OnPendingStateChange(pending);
            }
        }
    }

    [Fact]
    public void StringsLoseOnlyTheirInvisibleCharacters()
    {
        Assert.Equal("卡妙", StringUtil.ReplaceNonvisibleCharacters("卡妙\udcab\udcab\udcab"));
        Assert.Equal("a b\u00e9c!_1-2 \ud83d\ude00", StringUtil.ReplaceNonvisibleCharacters("a b\u00e9c!\u200b_1-2\u0007 \ud83d\ude00\ud83d"));
        // Null input yields an empty string rather than null.
        Assert.Equal(string.Empty, StringUtil.ReplaceNonvisibleCharacters(null));
    }

    [Fact]
    public void ListCacheKeysByCountOrId()
    {
        ListCache<string> cache = new ListCache<string>();
        cache.Cache("a");
        cache.Cache("a");
        cache.Cache(5, "b");
        cache.Cache(5, "c");
        // Two entries, not four: the repeated "a" is expected to be cached once, and the second
        // value for id 5 is not stored, since GetAllCache later holds only "b".
        Assert.Equal(2, cache.Count);
        // The first id-less entry is reachable under key 0, and popping removes it, so the
        // following peek finds null.
        Assert.Equal("a", cache.PopCache(0));
        Assert.Null(cache.PeekCache(0));
        Assert.Equal(new[] { "b" }, new List<string>(cache.GetAllCache()));
    }

    [Fact]
    public void ListCacheTakesANewValueAfterAPop()
    {
        ListCache<string> cache = new ListCache<string>();
        cache.Cache("a");
        cache.Cache("b");
        // Popping drops Count to one while "b" stays cached; the new value must still be stored
        // alongside it, giving two entries.
        cache.PopCache(0);
        cache.Cache("c");
        Assert.Equal(2, cache.Count);
        Assert.Contains("c", cache.GetAllCache());
    }

    [Fact]
    public void PendingContainerFollowsItsChildren()
    {
        PendingContainer container = new PendingContainer();
        Flag flag = new Flag();
        List<bool> states = new List<bool>();
        // List<bool>.Add matches the bool event delegate, so states records every state the
        // container reports, in order.
        container.OnPendingStateChange += states.Add;
        container.RegistChildPending(flag);
        container.RegistChildPending(new NonePendingObject());
        container.InitPending();
        container.InitPending();
        flag.Set(true);
        flag.Set(false);
        container.Clear();
        flag.Set(true);

        // The two leading false entries are raised before the flag changes. True and false then
        // follow the flag, and the set after Clear adds nothing.
        Assert.Equal(new[] { false, false, true, false }, states);
        Assert.False(container.HavePending);
    }

    [Fact]
    public void ObjectPoolReusesRecycledObjects()
    {
        GameObject prefab = new GameObject("Bullet");
        prefab.AddComponent<PoolWatcher>();
        ObjectPool pool = new GameObject("Pool").AddComponent<ObjectPool>();
        pool.Prefab = prefab;

        GameObject first = pool.Instanciate(new Vector3(1, 2, 3), Quaternion.identity);
        Assert.Equal("Bullet(Clone)", first.name);
        Assert.Equal(new Vector3(1, 2, 3), first.transform.position);
        // Recycling the same object twice must not count it twice: the watcher below sees a single
        // despawn.
        pool.Recycle(first);
        pool.Recycle(first);
        Assert.False(first.activeSelf);
        Assert.True(pool.Full);

        // The recycled object comes back instead of a new clone, reactivated, unparented and
        // turned to the new rotation.
        GameObject second = pool.Instanciate(Vector3.zero, Quaternion.Euler(0, 90, 0));
        Assert.Same(first, second);
        Assert.True(second.activeSelf);
        Assert.Null(second.transform.parent);
        Assert.Equal(90f, second.transform.eulerAngles.y, 3);
        PoolWatcher watcher = second.GetComponent<PoolWatcher>();
        // Two spawns, one per Instanciate call, against one despawn despite the double Recycle.
        Assert.Equal(2, watcher.spawned);
        Assert.Equal(1, watcher.despawned);

        pool.Recycle(second);
        pool.DestroyAll();
        // Unity's overloaded == reports destroyed objects as null even though the C# reference
        // remains, so Assert.Null would not see the destruction.
        Assert.True(second == null);
        Object.Destroy(pool.gameObject);
        Object.Destroy(prefab);
    }

    [Fact]
    public void LinkerFindsComponentsByKeyAfterStart()
    {
        GameObject target = new GameObject("Target");
        MeshRenderer renderer = target.AddComponent<MeshRenderer>();
        XBGameObjLinker linker = new GameObject("Linker").AddComponent<XBGameObjLinker>();
        Linker link = new Linker();
        link.key = "body";
        link.target = target;
        linker.data = new List<Linker> { link };

        // Before any frame runs, even a configured key yields null.
        Assert.Null(linker.GetObj<MeshRenderer>("body"));
        // Running one frame lets Unity call Start on the linker, after which the key resolves to
        // the target's renderer.
        Host.Frames(1);
        Assert.Same(renderer, linker.GetObj<MeshRenderer>("body"));
        Assert.Null(linker.GetObj<MeshRenderer>("head"));
        Object.Destroy(linker.gameObject);
        Object.Destroy(target);
    }

    [Fact]
    public void TrieNodesTakeTheirDepthFromTheParent()
    {
        TrieNode root = new TrieNode('r');
        TrieNode child = new TrieNode(root, 'a', 1, 2);
        TrieNode grandChild = new TrieNode(child, 'b');
        // Depth counts steps from the root: root 0, child 1, grandchild 2.
        Assert.Equal(0, root.Depth);
        Assert.Equal(2, grandChild.Depth);
        Assert.Same(root, child.Parent);
        // Equality looks only at the character. A parentless node with 'a' equals the child
        // despite its parent and extra arguments, while 'b' differs.
        Assert.Equal(new TrieNode('a'), child);
        Assert.NotEqual(new TrieNode('b'), child);
    }
}
