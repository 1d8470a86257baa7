#ifndef COMPILER_H
#define COMPILER_H
#include <stdint.h>
#endif
