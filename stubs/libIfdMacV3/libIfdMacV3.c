/*
 * Stand-in for libIfdMacV3, the macOS driver library of the Telesec microSD card,
 * which libPCSC/src/libIfdMacV3.cs and libIfdMacV3PINVOKE.cs bind through SWIG.
 * It is NOT the driver: it exports the same entry points so that the binding runs on
 * Linux/Mono, and answers as a driver with its one card present (init and reset succeed).
 * No card stands behind it, so calls that exchange data with a card answer IFD_NOT_SUPPORTED.
 * Build: gcc -shared -fPIC -o stubs/libIfdMacV3/libIfdMacV3.so stubs/libIfdMacV3/libIfdMacV3.c
 */
#include <stdlib.h>
#include <stdint.h>

/* IFD handler response codes (pcsc-lite ifdhandler.h) */
typedef long RESPONSECODE;
typedef uint32_t DWORD;
#define IFD_SUCCESS         0
#define IFD_NOT_SUPPORTED   614
#define IFD_ICC_PRESENT     615

/* As SWIG does for a returned value type: a new copy the caller points at. */
static void *code(RESPONSECODE rc)
{
    RESPONSECODE *p = malloc(sizeof *p);
    *p = rc;
    return p;
}

/* SWIG callbacks: stored, as the generated wrapper stores them. */
typedef void (*ExceptionCallback)(const char *);
typedef void (*ExceptionArgumentCallback)(const char *, const char *);
typedef char *(*StringCallback)(const char *);
static ExceptionCallback exceptionCallbacks[11];
static ExceptionArgumentCallback exceptionArgumentCallbacks[3];
static StringCallback stringCallback;

void SWIGRegisterExceptionCallbacks_libIfdMacV3(ExceptionCallback application, ExceptionCallback arithmetic,
    ExceptionCallback divideByZero, ExceptionCallback indexOutOfRange, ExceptionCallback invalidCast,
    ExceptionCallback invalidOperation, ExceptionCallback io, ExceptionCallback nullReference,
    ExceptionCallback outOfMemory, ExceptionCallback overflow, ExceptionCallback system)
{
    ExceptionCallback all[11] = { application, arithmetic, divideByZero, indexOutOfRange, invalidCast,
        invalidOperation, io, nullReference, outOfMemory, overflow, system };
    for (int i = 0; i < 11; i++)
        exceptionCallbacks[i] = all[i];
}

void SWIGRegisterExceptionArgumentCallbacks_libIfdMacV3(ExceptionArgumentCallback argument,
    ExceptionArgumentCallback argumentNull, ExceptionArgumentCallback argumentOutOfRange)
{
    exceptionArgumentCallbacks[0] = argument;
    exceptionArgumentCallbacks[1] = argumentNull;
    exceptionArgumentCallbacks[2] = argumentOutOfRange;
}

void SWIGRegisterStringCallback_libIfdMacV3(StringCallback callback)
{
    stringCallback = callback;
}

void CSharp_init(void)
{
}

void *CSharp_CardsPresent(void)
{
    DWORD *count = malloc(sizeof *count);
    *count = 1;
    return count;
}

void *CSharp_PresentDevice(void *lun) { return code(IFD_ICC_PRESENT); }
void *CSharp_CardPresentV1(void) { return code(IFD_ICC_PRESENT); }
void *CSharp_CardPresentV3(void) { return code(IFD_ICC_PRESENT); }
void *CSharp_CardStatusV1(void) { return code(IFD_ICC_PRESENT); }

void *CSharp_CardInit(void *lun) { return code(IFD_SUCCESS); }
void *CSharp_CardInitV1(void) { return code(IFD_SUCCESS); }
void *CSharp_CardInitV3(void) { return code(IFD_SUCCESS); }
void *CSharp_CardResetV1(void) { return code(IFD_SUCCESS); }
void *CSharp_CardResetV3(void) { return code(IFD_SUCCESS); }
void *CSharp_ResetCard(void) { return code(IFD_SUCCESS); }
void *CSharp_ReadConfigFile(void) { return code(IFD_SUCCESS); }

void *CSharp_ReadDataBlock(void *lun, char *file, char *data, void *len) { return code(IFD_NOT_SUPPORTED); }
void *CSharp_WriteDataBlock(void *lun, char *file, char *data, int len) { return code(IFD_NOT_SUPPORTED); }
void *CSharp_CardTransmit(char *in, int inLen, char *out, void *outLen) { return code(IFD_NOT_SUPPORTED); }
void *CSharp_CardTransmitV1(char *in, int inLen, char *out, void *outLen) { return code(IFD_NOT_SUPPORTED); }
void *CSharp_CardTransmitV3(void *in, int inLen, void *out, void *outLen) { return code(IFD_NOT_SUPPORTED); }
void *CSharp_CardGetATR(void *atr, void *atrLen) { return code(IFD_NOT_SUPPORTED); }
