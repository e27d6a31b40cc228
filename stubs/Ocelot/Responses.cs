// Stand-in for Ocelot's response wrappers, as CYLAREX.EDIUS.Hub.ApiGateway reads them (IsError, Errors, Data).
namespace Ocelot.Responses
{
    /// <summary>
    /// Message only; Ocelot's Error also carries an error code and HTTP status.
    /// </summary>
    public class Error
    {
        public Error(string message) => Message = message;
        public string Message { get; }
        public override string ToString() => Message;
    }

    public class Response
    {
        public Response() => Errors = new List<Error>();
        public Response(List<Error> errors) => Errors = errors ?? new List<Error>();
        public List<Error> Errors { get; }
        public bool IsError => Errors.Count > 0;
    }

    public class Response<T> : Response
    {
        public Response(T data) => Data = data;
        public Response(List<Error> errors) : base(errors) { }
        public T Data { get; }
    }
}
