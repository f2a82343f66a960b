namespace WhisperUI
{
    /// <summary>
    /// 表示服务层或方法调用的通用响应结果。
    /// </summary>
    /// <typeparam name="T">返回数据的类型。</typeparam>
    public class ServiceResponse<T>
    {
        /// <summary>
        /// 操作是否成功。
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// 成功时返回的数据。
        /// </summary>
        public T Data { get; set; }

        /// <summary>
        /// 错误消息，仅在 <see cref="Success"/> 为 <c>false</c> 时有值。
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// 异常信息，仅在 <see cref="Success"/> 为 <c>false</c> 时有值。
        /// </summary>
        public Exception Exception { get; set; }

        /// <summary>
        /// 错误详情集合，仅在 <see cref="Success"/> 为 <c>false</c> 时有值。
        /// </summary>
        public Dictionary<string, string> ErrorDetails { get; set; }

        /// <summary>
        /// 状态码
        /// </summary>
        public int? StatusCode { get; set; }

        /// <summary>
        /// 初始化 <see cref="ServiceResponse{T}"/> 类的新实例。
        /// </summary>
        public ServiceResponse()
        {
            // A fresh instance reads as a failure until Success is set; StatusCode stays null
            // here.
            Success = false;
            Data = default;
            ErrorMessage = string.Empty;
            // ErrorDetails starts empty rather than null, so callers can add entries without a
            // null check.
            ErrorDetails = new Dictionary<string, string>();
        }

        /// <summary>
        /// 创建一个成功的响应实例。
        /// </summary>
        /// <param name="data">成功时返回的数据。</param>
        /// <returns>表示成功的 <see cref="ServiceResponse{T}"/> 实例。</returns>
        public static ServiceResponse<T> CreateSuccess(T data)
        {
            // The object initializer runs after the constructor, so a success response still has
            // an empty ErrorMessage and an empty ErrorDetails.
            return new ServiceResponse<T>
            {
                Success = true,
                Data = data,
                StatusCode = 200
            };
        }

        /// <summary>
        /// 创建一个失败的响应实例。
        /// </summary>
        /// <param name="errorMessage">错误消息。</param>
        /// <param name="exception">异常对象（可选）。</param>
        /// <param name="statusCode">错误码。</param>
        /// <returns>表示失败的 <see cref="ServiceResponse{T}"/> 实例。</returns>
        public static ServiceResponse<T> CreateFailure(string errorMessage,
            Exception exception = null,
            int? statusCode = null)
        {
            // A null statusCode becomes 500: CreateFailure("x") gives 500, and CreateFailure("x",
            // null, 404) gives 404.
            return new ServiceResponse<T>
            {
                Success = false,
                ErrorMessage = errorMessage,
                Exception = exception,
                StatusCode = statusCode ?? 500
            };
        }
        /// <summary>
        /// 创建一个失败的响应实例。
        /// </summary>
        /// <param name="exception">异常对象（可选）。</param>
        /// <returns>表示失败的 <see cref="ServiceResponse{T}"/> 实例。</returns>
        public static ServiceResponse<T> CreateFailure(Exception exception)
        {
            // exception must not be null, because its Message is read directly.
            return new ServiceResponse<T>
            {
                Success = false,
                ErrorMessage = exception.Message,
                Exception = exception,
                StatusCode = 500
            };
        }

    }

}
