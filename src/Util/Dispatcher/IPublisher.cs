using System.Threading;
using System.Threading.Tasks;

namespace PrisaLia.Util.Dispatcher;

/// <summary>通知发布器（无返回值）</summary>
public interface IPublisher
{
    /// <summary>按 object 发布（运行时用）</summary>
    Task Publish(object notification, CancellationToken cancellationToken = default);

    /// <summary>泛型强类型发布</summary>
    Task Publish<TNotification>(TNotification notification, CancellationToken cancellationToken = default)
        where TNotification : INotification;
}
