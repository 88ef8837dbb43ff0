/*
 * Two holders of a key and a value: Pair lets both change, while StrictPair takes its key only in
 * the constructor and lets only the value change later.
 */
namespace RENVEVIK
{
    public class Pair<TKey, TValue>
    {
        private TKey key;
        private TValue value;

        public Pair(TKey key, TValue value)
        {
            this.key = key;
            this.value = value;
        }

        public TKey Key { get => key; set => key = value; }
        public TValue Value { get => value; set => this.value = value; }
    }

    public class StrictPair<TKey, TValue>
    {
        private TKey key;
        private TValue value;

        public StrictPair(TKey key, TValue value)
        {
            this.key = key;
            this.value = value;
        }

        public TKey Key { get => key; }
        public TValue Value { get => value; set => this.value = value; }
    }
}
