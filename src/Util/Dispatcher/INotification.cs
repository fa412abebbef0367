namespace PrisaLia.Util.Dispatcher;

using System.Threading;
using System.Threading.Tasks;

/// <summary>空通知标记**无返回值**</summary>
public interface INotification
{
}

/// <summary>通知处理器**无返回值**</summary>
/// <typeparam name="TNotification">通知类型</typeparam>
public interface INotificationHandler<in TNotification>
    where TNotification : INotification
{
    /// <summary>处理通知</summary>
    Task Handle(TNotification notification, CancellationToken cancellationToken);
}
