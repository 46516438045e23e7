/// <summary>
/// Delegate type for a parameterless callback returning an untyped object result.
/// </summary>
internal delegate object ResultProvider();
