/*
 * Watches single files on disk and calls back when one is changed, created, deleted or renamed. A
 * static dictionary keyed by file path holds one FileSystemWatcher per file, which keeps each
 * watcher referenced and its events active.
 */
namespace PrisaLia.Util.Common;

/// <summary>
/// 文件监听工具类
/// </summary>
public static class FileWatchHelper
{
    /// <summary>
    /// 文件监听，每个文件一个
    /// </summary>
    private static readonly Dictionary<string, FileSystemWatcher> _watchers = new Dictionary<string, FileSystemWatcher>();

    /// <summary>
    /// 注册文件监听，文件变更、创建、删除、重命名时回调；目录不存在则不监听
    /// </summary>
    /// <param name="filePath">文件路径</param>
    /// <param name="onChanged">回调，参数为注册时的文件路径</param>
    public static void RegisterFileWatcher(string filePath, Action<string> onChanged)
    {
        // Path.GetDirectoryName can return null, and Directory.Exists(null) is false, so such
        // paths are skipped.
        var directory = Path.GetDirectoryName(filePath);
        lock (_watchers)
        {
            // A repeat registration for the same path is ignored, and its callback is never
            // attached.
            if (_watchers.ContainsKey(filePath) || !Directory.Exists(directory))
            {
                return;
            }
            var watcher = new FileSystemWatcher(directory, Path.GetFileName(filePath));
            // The callback always receives the registered path, not the event's path, so a rename
            // still reports the original name.
            void Notify(object sender, FileSystemEventArgs e) => onChanged(filePath);
            watcher.Changed += Notify;
            watcher.Created += Notify;
            watcher.Deleted += Notify;
            watcher.Renamed += Notify;
            watcher.EnableRaisingEvents = true;
            _watchers[filePath] = watcher;
        }
    }
}
