/*
 * Holds commands for each target module ID until they are collected. CacheCommand appends a
 * command to the list for its ID, creating that list on first use. RetrievesCommands returns the
 * whole list for an ID and removes it, so each cached command is handed out only once. Commands
 * with a negative target ID are dropped without notice.
 */
using System.Collections.Generic;

/// <summary>
/// 模块命令缓存
/// </summary>
public class ModuleCommandCache
{
    /// <summary>
    /// Keyed by target module ID, using Albenor.IntEqualityComparer for the comparisons.
    /// </summary>
    Dictionary<int, ListCache<AModuleCommandBase>> _moduleCallCache =
        new Dictionary<int, ListCache<AModuleCommandBase>>(new Albenor.IntEqualityComparer());

    public void _fixJitIssue()
    {
        Dictionary<int, AModuleCommandBase> dict = new Dictionary<int, AModuleCommandBase>(new Albenor.IntEqualityComparer());
    }

    /// <summary>
    /// 缓存命令
    /// </summary>
    /// <param name="newCall"></param>
    public void CacheCommand(AModuleCommandBase newCall)
    {
        if (newCall.targetModuleID < 0)
        {
            return;
        }
        if (!_moduleCallCache.ContainsKey(newCall.targetModuleID))
        {
            ListCache<AModuleCommandBase> cache = new ListCache<AModuleCommandBase>();
            _moduleCallCache.Add(newCall.targetModuleID, cache);
        }
        _moduleCallCache[newCall.targetModuleID].Cache(newCall);
    }

    /// <summary>
    /// 取回缓存的命令
    /// </summary>
    /// <param name="moduleID"></param>
    /// <returns></returns>
    public IEnumerable<AModuleCommandBase> RetrievesCommands(int moduleID)
    {
        if (_moduleCallCache.ContainsKey(moduleID))
        {
            // The entry is removed right after fetching, so a second call for the same ID returns
            // null until new commands are cached.
            var calls = _moduleCallCache[moduleID].GetAllCache();
            _moduleCallCache.Remove(moduleID);
            return calls;
        }
        // Returns null rather than an empty sequence when nothing is cached for the ID.
        return null;
    }
}
