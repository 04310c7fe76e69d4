namespace Rewind {
    public static class Math {
        /// <summary>
        /// Wraps a value into [0, max), e.g. 7 in 2π gives about 0.717 and -1 gives about 5.283.
        /// </summary>
        public static float Wrap(float value, float max) {
            var wrapped = value % max;
            // The second modulo keeps a tiny negative value from rounding up to max itself.
            return wrapped < 0 ? (wrapped + max) % max : wrapped;
        }
    }
}
