/*
 * Tests Mediator against a real service container. They cover typed and object Send, publishing to
 * several handlers, and the behaviour when nothing is registered. BuildProvider registers one
 * request handler and the same notification handler twice, and injects a shared log list so the
 * tests can count deliveries.
 */
using Microsoft.Extensions.DependencyInjection;
using PrisaLia.Util.Dispatcher;
using PrisaLia.Util.Result;

namespace PrisaLia.Util.Tests;

/// <summary>
/// 中介者测试
/// </summary>
public class MediatorTests
{
    /// <summary>
    /// 请求（强类型与 object）到达处理器并返回响应
    /// </summary>
    [Fact]
    public async Task Send_TypedAndObject_ReturnsHandlerResponse()
    {
        // Send never touches the log, so an empty list is enough here.
        var provider = BuildProvider(new List<string>());
        var sender = provider.GetRequiredService<ISender>();
        Assert.Equal("pong:a", await sender.Send(new Ping("a")));
        // The object overload returns object, so the comparison goes through the boxed string
        // "pong:b".
        Assert.Equal("pong:b", await sender.Send((object)new Ping("b")));
    }

    /// <summary>
    /// 通知（强类型与 object）到达两个处理器
    /// </summary>
    [Fact]
    public async Task Publish_TypedAndObject_ReachesAllHandlers()
    {
        var log = new List<string>();
        var publisher = BuildProvider(log).GetRequiredService<IPublisher>();
        await publisher.Publish(new Pinged("x"));
        await publisher.Publish((object)new Pinged("y"));
        // Two registrations mean each Publish logs twice, in the order of the calls: x, x, then y,
        // y.
        Assert.Equal(new List<string> { "x", "x", "y", "y" }, log);
    }

    /// <summary>
    /// 无处理器：请求抛异常，非请求对象抛参数异常，通知直接完成
    /// </summary>
    [Fact]
    public async Task NoHandler_SendThrows_PublishCompletes()
    {
        // This container has no handlers, so each failure path in Mediator can be exercised.
        var mediator = new ServiceCollection().AddTransient<ISender, Mediator>().AddTransient<IPublisher, Mediator>().BuildServiceProvider();
        // Ping implements IRequest<string>, but no handler is registered, so the lookup throws
        // InvalidOperationException.
        await Assert.ThrowsAsync<InvalidOperationException>(() => mediator.GetRequiredService<ISender>().Send(new Ping("a")));
        // A plain object has no IRequest<> interface, so Send fails earlier with
        // ArgumentException.
        await Assert.ThrowsAsync<ArgumentException>(() => mediator.GetRequiredService<ISender>().Send(new object()));
        // With no handlers, the resolved sequence is empty and Publish simply completes.
        await mediator.GetRequiredService<IPublisher>().Publish(new Pinged("x"));
    }

    // ========================= Private Methods =========================
    /// <summary>
    /// 调用方容器：处理器与中介者
    /// </summary>
    private static ServiceProvider BuildProvider(List<string> log)
    {
        // The log is a singleton, so both transient PingedHandler instances receive the same list
        // through their primary constructor.
        return new ServiceCollection()
            .AddSingleton(log)
            .AddTransient<IRequestHandler<Ping, string>, PingHandler>()
            .AddTransient<INotificationHandler<Pinged>, PingedHandler>()
            .AddTransient<INotificationHandler<Pinged>, PingedHandler>()
            .AddTransient<ISender, Mediator>()
            .AddTransient<IPublisher, Mediator>()
            .BuildServiceProvider();
    }

    /// <summary>请求</summary>
    private record Ping(string Text) : IRequest<string>;

    /// <summary>通知</summary>
    private record Pinged(string Text) : INotification;

    /// <summary>请求处理器</summary>
    private class PingHandler : IRequestHandler<Ping, string>
    {
        public Task<string> Handle(Ping request, CancellationToken cancellationToken) => Task.FromResult("pong:" + request.Text);
    }

    /// <summary>通知处理器，注册两次</summary>
    private class PingedHandler(List<string> log) : INotificationHandler<Pinged>
    {
        public Task Handle(Pinged notification, CancellationToken cancellationToken)
        {
            // Records only the text, so the assertions can check both the count and the order of
            // deliveries.
            log.Add(notification.Text);
            return Task.CompletedTask;
        }
    }
}
