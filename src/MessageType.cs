namespace CyreLor
{
    /// <summary>
    /// Marks a message as a request or as the answer to one, so the answer is not taken for a new
    /// request.
    /// </summary>
    public enum MessageType
    {
        Request,
        Answer
    }
}
