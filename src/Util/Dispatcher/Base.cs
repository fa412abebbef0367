namespace PrisaLia.Util.Result;

using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// 请求处理接口
/// </summary>
/// <typeparam name="TRequest">请求类型</typeparam>
/// <typeparam name="TResponse">响应类型</typeparam>
public interface IRequestHandler<TRequest, TResponse>
    where TRequest : IRequest<TResponse>
{
    /// <summary>
    /// Through the constraint, the request type must declare this same TResponse, which ties each
    /// handler's result type to its request.
    /// </summary>
    Task<TResponse> Handle(TRequest request, CancellationToken cancellationToken);
}

/// <summary>
/// 请求标记接口
/// </summary>
/// <typeparam name="TResponse">响应类型</typeparam>
public interface IRequest<TResponse>
{
}
