// Stands in for the maker's small generic tuples (Shared.Storage: Pair, Triple).
namespace Shared.Storage
{
    public sealed class Pair<T1, T2>
    {
        public Pair(T1 first, T2 second)
        {
            First = first;
            Second = second;
        }

        public T1 First { get; }

        public T2 Second { get; }
    }

    public sealed class Triple<T1, T2, T3>
    {
        public Triple(T1 first, T2 second, T3 third)
        {
            First = first;
            Third = third;
        }

        public T1 First { get; }

        public T3 Third { get; }
    }
}
