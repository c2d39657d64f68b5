/*
 * Stand-in for Windows' UIAutomationCore.dll, the UI Automation core, on the provider side,
 * so that LorsaLio runs off Windows. It plays the listening client itself: clients are
 * always listening, and every event it is given is printed. It gives no host provider, and
 * returns a provider to WM_GETOBJECT as its COM pointer. Built as libUIAutomationCore.so.
 */
#include <stdint.h>
#include <stdio.h>

typedef struct IUnknown IUnknown;

struct IUnknownVtbl
{
    int32_t (*QueryInterface)(IUnknown *self, const void *iid, void **object);
    uint32_t (*AddRef)(IUnknown *self);
    uint32_t (*Release)(IUnknown *self);
};

struct IUnknown
{
    const struct IUnknownVtbl *lpVtbl;
};

enum { VT_EMPTY = 0, VT_I4 = 3, VT_BSTR = 8 };

typedef struct
{
    uint16_t vt;
    uint16_t reserved1, reserved2, reserved3;
    union
    {
        int32_t lVal;
        uint16_t *bstrVal;
        void *record[2];
    };
} VARIANT;

static const char *s_changes[] =
{
    "ChildAdded", "ChildRemoved", "ChildrenInvalidated", "ChildrenBulkAdded", "ChildrenBulkRemoved", "ChildrenReordered"
};

int UiaClientsAreListening(void)
{
    return 1;
}

int32_t UiaHostProviderFromHwnd(intptr_t hwnd, IUnknown **provider)
{
    (void)hwnd;
    *provider = NULL;
    return 0;
}

int32_t UiaRaiseAutomationEvent(IUnknown *provider, int id)
{
    (void)provider;
    printf("UiaRaiseAutomationEvent: event %d\n", id);
    fflush(stdout);
    return 0;
}

/* Prints a BSTR (UTF-16, its byte length before it) as UTF-8. */
static void print_bstr(const uint16_t *bstr)
{
    uint32_t length = bstr ? ((const uint32_t *)bstr)[-1] / 2 : 0;
    putchar('"');
    for (uint32_t i = 0; i < length; i++)
    {
        uint32_t c = bstr[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < length)
            c = 0x10000 + ((c - 0xD800) << 10) + (bstr[++i] - 0xDC00);
        if (c < 0x80)
            putchar((int)c);
        else if (c < 0x800)
            printf("%c%c", 0xC0 | (c >> 6), 0x80 | (c & 0x3F));
        else if (c < 0x10000)
            printf("%c%c%c", 0xE0 | (c >> 12), 0x80 | ((c >> 6) & 0x3F), 0x80 | (c & 0x3F));
        else
            printf("%c%c%c%c", 0xF0 | (c >> 18), 0x80 | ((c >> 12) & 0x3F), 0x80 | ((c >> 6) & 0x3F), 0x80 | (c & 0x3F));
    }
    putchar('"');
}

int32_t UiaRaiseAutomationPropertyChangedEvent(IUnknown *provider, int id, VARIANT oldValue, VARIANT newValue)
{
    (void)provider;
    (void)oldValue;
    printf("UiaRaiseAutomationPropertyChangedEvent: property %d, new value ", id);
    if (newValue.vt == VT_BSTR)
        print_bstr(newValue.bstrVal);
    else if (newValue.vt == VT_I4)
        printf("%d", newValue.lVal);
    else
        printf("of VARTYPE %d", newValue.vt);
    putchar('\n');
    fflush(stdout);
    return 0;
}

int32_t UiaRaiseStructureChangedEvent(IUnknown *provider, int change, const int *runtimeId, int runtimeIdLength)
{
    (void)provider;
    if (change >= 0 && change < (int)(sizeof s_changes / sizeof *s_changes))
        printf("UiaRaiseStructureChangedEvent: %s, runtime id", s_changes[change]);
    else
        printf("UiaRaiseStructureChangedEvent: change %d, runtime id", change);
    for (int i = 0; i < runtimeIdLength; i++)
        printf(" %d", runtimeId[i]);
    putchar('\n');
    fflush(stdout);
    return 0;
}

intptr_t UiaReturnRawElementProvider(intptr_t hwnd, intptr_t wParam, intptr_t lParam, IUnknown *provider)
{
    (void)hwnd;
    (void)wParam;
    (void)lParam;
    if (provider == NULL)
        return 0;
    provider->lpVtbl->AddRef(provider);
    return (intptr_t)provider;
}
