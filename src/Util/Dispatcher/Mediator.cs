/*
 * Dispatches requests and notifications to handlers resolved from the caller's service container
 * at run time. Typed Send and Publish cast the message to object and forward to the object
 * overloads. Those overloads build the closed handler interface type by reflection, resolve it,
 * and call Handle through InvokeHandle. A request needs exactly one registered handler. A
 * notification goes to every registered handler in turn, and zero handlers is allowed.
 */
using System.Reflection;
using PrisaLia.Util.Result;

namespace PrisaLia.Util.Dispatcher;

/// <summary>
/// 中介者：从服务容器取处理器，分发请求与发布通知
/// </summary>
public class Mediator : ISender, IPublisher
{
    /// <summary>
    /// 服务容器
    /// </summary>
    private readonly IServiceProvider _serviceProvider;

    /// <summary>
    /// 构造中介者
    /// </summary>
    /// <param name="serviceProvider">调用方的服务容器</param>
    public Mediator(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }

    /// <summary>
    /// 发送请求
    /// </summary>
    /// <typeparam name="TResponse">响应类型</typeparam>
    /// <param name="request">请求</param>
    /// <param name="ct">取消令牌</param>
    /// <returns>响应</returns>
    public async Task<TResponse> Send<TResponse>(IRequest<TResponse> request, CancellationToken ct = default)
    {
        // The object overload returns the handler's result boxed, and this cast restores
        // TResponse.
        return (TResponse)await Send((object)request, ct);
    }

    /// <summary>
    /// 发送请求（运行时 caller 用 object 类型）
    /// </summary>
    /// <param name="request">请求</param>
    /// <param name="cancellationToken">取消令牌</param>
    /// <returns>响应</returns>
    public async Task<object> Send(object request, CancellationToken cancellationToken = default)
    {
        var requestType = request.GetType();
        // Only the first IRequest<> interface found is used, and its type argument becomes the
        // response type.
        var requestInterface = requestType.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IRequest<>))
            ?? throw new ArgumentException($"{requestType.FullName} 未实现 IRequest<>", nameof(request));
        // The lookup uses the concrete request type. For example, Ping : IRequest<string> resolves
        // IRequestHandler<Ping, string>, so a handler registered for a base request type is not
        // found.
        var handlerType = typeof(IRequestHandler<,>).MakeGenericType(requestType, requestInterface.GetGenericArguments()[0]);
        var handler = _serviceProvider.GetService(handlerType)
            ?? throw new InvalidOperationException($"未注册请求 {requestType.FullName} 的处理器");
        var task = InvokeHandle(handlerType, handler, request, cancellationToken);
        await task;
        // The handler returns a Task<TResponse>, whose type is only known at run time, so Result
        // is read through reflection after awaiting it.
        return task.GetType().GetProperty("Result")!.GetValue(task)!;
    }

    /// <summary>
    /// 按 object 发布（运行时用）
    /// </summary>
    /// <param name="notification">通知</param>
    /// <param name="cancellationToken">取消令牌</param>
    public async Task Publish(object notification, CancellationToken cancellationToken = default)
    {
        var handlerType = typeof(INotificationHandler<>).MakeGenericType(notification.GetType());
        // Resolving IEnumerable of the handler type returns every registration in order, or an
        // empty sequence when there are none.
        if (_serviceProvider.GetService(typeof(IEnumerable<>).MakeGenericType(handlerType)) is IEnumerable<object> handlers)
        {
            foreach (var handler in handlers)
            {
                // Handlers are awaited one after another, so an exception from one stops the rest
                // from running.
                await InvokeHandle(handlerType, handler, notification, cancellationToken);
            }
        }
    }

    /// <summary>
    /// 泛型强类型发布
    /// </summary>
    /// <typeparam name="TNotification">通知类型</typeparam>
    /// <param name="notification">通知</param>
    /// <param name="cancellationToken">取消令牌</param>
    public Task Publish<TNotification>(TNotification notification, CancellationToken cancellationToken = default)
        where TNotification : INotification
    {
        return Publish((object)notification, cancellationToken);
    }

    // ========================= Private Methods =========================
    /// <summary>
    /// 调用处理器的 Handle
    /// </summary>
    /// <param name="handlerType">处理器接口类型</param>
    /// <param name="handler">处理器</param>
    /// <param name="message">请求或通知</param>
    /// <param name="cancellationToken">取消令牌</param>
    /// <returns>Handle 返回的任务</returns>
    private static Task InvokeHandle(Type handlerType, object handler, object message, CancellationToken cancellationToken)
    {
        // DoNotWrapExceptions lets exceptions thrown synchronously by Handle surface as themselves
        // rather than as TargetInvocationException.
        return (Task)handlerType.GetMethod("Handle")!.Invoke(handler, BindingFlags.DoNotWrapExceptions, null, new object[] { message, cancellationToken }, null)!;
    }
}
