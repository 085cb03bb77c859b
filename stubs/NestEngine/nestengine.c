/* Stand-in for the native nesting engine: placeholder until the engine is written. */
void dllReset(void) {}
