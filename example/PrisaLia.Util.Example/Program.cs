/*
 * Demonstrates the utility library as a top-level console program: it reads config entries from
 * the settings file under the app's base directory, reads Description attributes by reflection,
 * formats durations and dates, and then dispatches a request and a notification through Mediator.
 * Each step prints one labelled line. The dispatch step registers the handlers in a service
 * container and resolves Mediator as both ISender and IPublisher. Mediator then finds each handler
 * in that container by the message type.
 */
using System.ComponentModel;
using Microsoft.Extensions.DependencyInjection;
using PrisaLia.Util.Common;
using PrisaLia.Util.Dispatcher;
using PrisaLia.Util.Result;

// 配置：ConfigFile/Setting.xml
var root = AppContext.BaseDirectory;
// The tests show that the key matches in any case and that entries are split on '|', with
// surrounding whitespace and empty items removed.
Console.WriteLine("GetConfigList: " + string.Join(", ", SettingReadHelper.GetConfigList("Models", root)));
// Each row gets a ConfigId numbered from 1, and Total equals the row count.
var page = SettingReadHelper.GetConfigModelList("Models", root);
Console.WriteLine($"GetConfigModelList: Total={page.Total}, " + string.Join(", ", page.Rows.Select(r => $"{r.ConfigId}={r.ConfigName}")));

// 反射：值-描述，属性名/特性值
Console.WriteLine("GetDescriptionByValue: " + ReadAttributeValHelper.GetDescriptionByValue<Status, DescriptionAttribute>("1", a => a.Description, isStatic: true));
// With a value selector, Name yields its Description text, and Port, which has no attribute, falls
// back to its property name.
Console.WriteLine("GetPropOrAttributeNames: " + string.Join(", ", ReadAttributeValHelper.GetPropOrAttributeNames<Device, DescriptionAttribute>(valSelector: a => a.Description)));

// 时间
Console.WriteLine("TimeValid(90061): " + TimeFormat.TimeValid(90061));
// The tests show quarter 2 maps to months 4, 5 and 6.
Console.WriteLine("QuarterChangMonth(3): " + string.Join(", ", TimeFormat.QuarterChangMonth(3)));
Console.WriteLine("CURRENCY: " + new DateTime(2024, 6, 29, 16, 30, 55).ToString(TimeFormat.CURRENCY));

// 分发：请求与通知
var provider = new ServiceCollection()
    .AddTransient<IRequestHandler<Ping, string>, PingHandler>()
    .AddTransient<INotificationHandler<Pinged>, PingedHandler>()
    .AddTransient<ISender, Mediator>()
    .AddTransient<IPublisher, Mediator>()
    .BuildServiceProvider();
// Ping implements IRequest<string>, so Mediator resolves IRequestHandler<Ping, string>, which
// prints "pong: hello".
Console.WriteLine("Send: " + await provider.GetRequiredService<ISender>().Send(new Ping("hello")));
// Only one PingedHandler is registered, so exactly one "Publish: handled" line appears.
await provider.GetRequiredService<IPublisher>().Publish(new Pinged("hello"));

/// <summary>状态常量</summary>
class Status
{
    /// <summary>
    /// GetDescriptionByValue with isStatic true matches this constant's value "1" and returns this
    /// attribute's Description.
    /// </summary>
    [Description("启用")]
    public const string Enabled = "1";
}

/// <summary>设备</summary>
class Device
{
    [Description("设备名称")]
    public string Name { get; set; } = string.Empty;
    /// <summary>
    /// Port has no attribute, so name listings fall back to "Port".
    /// </summary>
    public int Port { get; set; }
}

/// <summary>请求</summary>
record Ping(string Text) : IRequest<string>;

/// <summary>通知</summary>
record Pinged(string Text) : INotification;

/// <summary>请求处理器</summary>
class PingHandler : IRequestHandler<Ping, string>
{
    public Task<string> Handle(Ping request, CancellationToken cancellationToken) => Task.FromResult("pong: " + request.Text);
}

/// <summary>通知处理器</summary>
class PingedHandler : INotificationHandler<Pinged>
{
    public Task Handle(Pinged notification, CancellationToken cancellationToken)
    {
        // Runs synchronously and returns a completed task, so Publish finishes after this line
        // prints.
        Console.WriteLine("Publish: handled " + notification.Text);
        return Task.CompletedTask;
    }
}
