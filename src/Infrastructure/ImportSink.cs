// What imported secrets (server passwords) are protected with before they are saved; ProtectedStringCodec is the one kind.
internal interface ImportSink
{
    string Protect(string text);
}
