using PrisaLia.Util.Result;
using System.Threading;
using System.Threading.Tasks;

namespace PrisaLia.Util.Dispatcher;

/// <summary>
/// 请求分发接口
/// </summary>
public interface ISender
{
    /// <summary>
    /// 发送请求
    /// </summary>
    /// <typeparam name="TResponse">响应类型</typeparam>
    /// <param name="request"></param>
    /// <param name="ct"></param>
    /// <returns></returns>
    Task<TResponse> Send<TResponse>(IRequest<TResponse> request, CancellationToken ct = default);
    /// <summary>
    /// 发送请求（运行时 caller 用 object 类型）
    /// </summary>
    /// <param name="request"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    Task<object> Send(object request, CancellationToken cancellationToken = default);
}
