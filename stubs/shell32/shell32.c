/* Stand-in for Windows shell32.dll on Linux/Mono: SHChangeNotify tells Explorer that file
   associations changed; there is no shell to tell here, so it returns at once. */
void SHChangeNotify(int eventId, unsigned flags, void *item1, void *item2)
{
}
