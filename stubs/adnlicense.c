/*
 * Stand-in for the native license engine, which can't be had here. It exports only OkToDisplay,
 * the one entry point that the library calls, and as it stands in for a licence check it always
 * refuses: no key is ever allowed to be displayed.
 */
#include <stdbool.h>

bool OkToDisplay(const signed char *productKey)
{
    (void)productKey;
    return false;
}
