/*
 * Stand-in for Windows' RAS dialer (RasApi32.dll, ras.dll) and for the Kernel32 calls
 * (events, waits, Sleep) that PersistentMon imports. It is not Windows: Mono's dllmap
 * (PersistentMon.exe.config) sends those DllImports here so the program runs under Linux.
 *
 * - The phonebook is a text file in the form of rasphone.pbk: a "[entry name]" section per
 *   connection with PhoneNumber=host:port, User= and Password=. Its path is the caller's
 *   lpszPhonebook, else the RASPHONEBOOK environment variable, else rasphone.pbk in the
 *   working directory.
 * - Dialling an entry opens a TCP connection to its host:port; a "VPN server" is any TCP
 *   listener. Hanging up closes it; the notification event is set when it ends.
 * The structures mirror the C# declarations in src/Module1.Structs.cs.
 */
#include <errno.h>
#include <netdb.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <sys/time.h>
#include <time.h>
#include <unistd.h>

typedef unsigned int DWORD;

#define INFINITE 0xFFFFFFFFu
#define WAIT_OBJECT_0 0u
#define WAIT_TIMEOUT 0x102u
#define WAIT_FAILED 0xFFFFFFFFu
#define MAXIMUM_WAIT_OBJECTS 64u

#define ERROR_BUFFER_TOO_SMALL 603u
#define ERROR_CANNOT_FIND_PHONEBOOK_ENTRY 623u
#define ERROR_INVALID_SIZE 632u
#define ERROR_AUTHENTICATION_FAILURE 691u
#define ERROR_AUTOMATIC_VPN_FAILED 800u
#define RASCN_Disconnection 2u
#define RASCM_UserName 1u
#define RASCM_Password 2u
#define REN_AllUsers 1u

typedef struct
{
    DWORD dwSize;
    char szEntryName[257];
    DWORD dwFlags;
    char szPhonebookPath[261];
} RASENTRYNAMEA;

typedef struct
{
    DWORD dwSize;
    char szEntryName[257];
    char szPhoneNumber[129];
    char szCallbackNumber[129];
    char szUserName[257];
    char szPassword[257];
    char szDomain[16];
    DWORD dwSubEntry;
    DWORD dwCallbackId; /* ULONG_PTR on Windows; 32 bits keep the 1060 bytes the program sets */
} RASDIALPARAMSA;

typedef struct
{
    DWORD dwSize;
    DWORD dwMask;
    char szUserName[257];
    char szPassword[257];
    char szDomain[16];
} RASCREDENTIALSA;

/* ---------------------------------------------------------------- events and waits */

typedef struct
{
    int manual;
    int signaled;
} EVENT;

static pthread_mutex_t event_lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t event_changed = PTHREAD_COND_INITIALIZER;

void *CreateEventA(void *attributes, int manualReset, int initialState, const char *name)
{
    EVENT *event = calloc(1, sizeof(EVENT));
    (void)attributes;
    (void)name;
    if (event != NULL)
    {
        event->manual = manualReset;
        event->signaled = initialState;
    }
    return event;
}

static int set_state(void *handle, int signaled)
{
    if (handle == NULL)
    {
        return 0;
    }
    pthread_mutex_lock(&event_lock);
    ((EVENT *)handle)->signaled = signaled;
    pthread_cond_broadcast(&event_changed);
    pthread_mutex_unlock(&event_lock);
    return 1;
}

int SetEvent(void *handle)
{
    return set_state(handle, 1);
}

int ResetEvent(void *handle)
{
    return set_state(handle, 0);
}

int CloseHandle(void *handle)
{
    if (handle == NULL)
    {
        return 0;
    }
    free(handle);
    return 1;
}

/* Index of the signaled handle that satisfies the wait, or -1; consumes auto-reset events. */
static int satisfied(DWORD count, EVENT **events, int waitAll)
{
    DWORD i;
    for (i = 0; i < count; i++)
    {
        if (events[i]->signaled && !waitAll)
        {
            if (!events[i]->manual)
            {
                events[i]->signaled = 0;
            }
            return (int)i;
        }
        if (!events[i]->signaled && waitAll)
        {
            return -1;
        }
    }
    if (!waitAll)
    {
        return -1;
    }
    for (i = 0; i < count; i++)
    {
        if (!events[i]->manual)
        {
            events[i]->signaled = 0;
        }
    }
    return 0;
}

DWORD WaitForMultipleObjects(DWORD count, void **handles, int waitAll, DWORD milliseconds)
{
    struct timespec deadline;
    DWORD i;
    int index;
    int timedOut = 0;

    if (count == 0 || count > MAXIMUM_WAIT_OBJECTS || handles == NULL)
    {
        return WAIT_FAILED;
    }
    for (i = 0; i < count; i++)
    {
        if (handles[i] == NULL)
        {
            return WAIT_FAILED;
        }
    }
    clock_gettime(CLOCK_REALTIME, &deadline);
    deadline.tv_sec += milliseconds / 1000;
    deadline.tv_nsec += (long)(milliseconds % 1000) * 1000000L;
    if (deadline.tv_nsec >= 1000000000L)
    {
        deadline.tv_sec++;
        deadline.tv_nsec -= 1000000000L;
    }

    pthread_mutex_lock(&event_lock);
    while ((index = satisfied(count, (EVENT **)handles, waitAll)) < 0 && !timedOut)
    {
        if (milliseconds == INFINITE)
        {
            pthread_cond_wait(&event_changed, &event_lock);
        }
        else if (milliseconds == 0 || pthread_cond_timedwait(&event_changed, &event_lock, &deadline) == ETIMEDOUT)
        {
            timedOut = 1;
        }
    }
    pthread_mutex_unlock(&event_lock);
    return index < 0 ? WAIT_TIMEOUT : WAIT_OBJECT_0 + (DWORD)index;
}

DWORD WaitForSingleObject(void *handle, DWORD milliseconds)
{
    return WaitForMultipleObjects(1, &handle, 0, milliseconds);
}

void Sleep(DWORD milliseconds)
{
    struct timespec delay;
    delay.tv_sec = milliseconds / 1000;
    delay.tv_nsec = (long)(milliseconds % 1000) * 1000000L;
    while (nanosleep(&delay, &delay) == -1 && errno == EINTR)
    {
    }
}

/* ---------------------------------------------------------------- phonebook */

typedef struct
{
    char name[257];
    char phoneNumber[129];
    char user[257];
    char password[257];
} ENTRY;

static const char *phonebook_path(const char *phonebook)
{
    const char *path = phonebook != NULL ? phonebook : getenv("RASPHONEBOOK");
    return path != NULL && path[0] != '\0' ? path : "rasphone.pbk";
}

static void copy_text(char *destination, const char *source, size_t size)
{
    strncpy(destination, source, size - 1);
    destination[size - 1] = '\0';
}

/* Reads every section of the phonebook; the caller frees the array. */
static DWORD read_phonebook(const char *phonebook, ENTRY **entries)
{
    char line[1024];
    DWORD count = 0;
    FILE *file = fopen(phonebook_path(phonebook), "r");

    *entries = NULL;
    if (file == NULL)
    {
        return 0;
    }
    while (fgets(line, sizeof(line), file) != NULL)
    {
        char *end = line + strcspn(line, "\r\n");
        char *value = strchr(line, '=');
        ENTRY *current;
        *end = '\0';
        if (line[0] == '[' && end > line + 1 && end[-1] == ']')
        {
            ENTRY *grown = realloc(*entries, (count + 1) * sizeof(ENTRY));
            if (grown == NULL)
            {
                break;
            }
            *entries = grown;
            memset(&grown[count], 0, sizeof(ENTRY));
            end[-1] = '\0';
            copy_text(grown[count++].name, line + 1, sizeof(grown->name));
            continue;
        }
        if (count == 0 || value == NULL)
        {
            continue;
        }
        *value++ = '\0';
        current = &(*entries)[count - 1];
        if (strcmp(line, "PhoneNumber") == 0)
        {
            copy_text(current->phoneNumber, value, sizeof(current->phoneNumber));
        }
        else if (strcmp(line, "User") == 0)
        {
            copy_text(current->user, value, sizeof(current->user));
        }
        else if (strcmp(line, "Password") == 0)
        {
            copy_text(current->password, value, sizeof(current->password));
        }
    }
    fclose(file);
    return count;
}

/* Copies the named entry into *found; 0 when the phonebook has no such entry. */
static int find_entry(const char *phonebook, const char *name, ENTRY *found)
{
    ENTRY *entries;
    DWORD count = read_phonebook(phonebook, &entries);
    DWORD i;
    int result = 0;
    for (i = 0; i < count && !result; i++)
    {
        if (strcmp(entries[i].name, name) == 0)
        {
            *found = entries[i];
            result = 1;
        }
    }
    free(entries);
    return result;
}

DWORD RasEnumEntriesA(const char *reserved, const char *phonebook, RASENTRYNAMEA *entryNames, DWORD *bufferSize, DWORD *entryCount)
{
    ENTRY *entries;
    DWORD count;
    DWORD needed;
    DWORD i;
    (void)reserved;

    if (entryNames != NULL && entryNames->dwSize != sizeof(RASENTRYNAMEA))
    {
        return ERROR_INVALID_SIZE;
    }
    count = read_phonebook(phonebook, &entries);
    needed = count * (DWORD)sizeof(RASENTRYNAMEA);
    *entryCount = count;
    if (entryNames == NULL || *bufferSize < needed)
    {
        *bufferSize = needed;
        free(entries);
        return ERROR_BUFFER_TOO_SMALL;
    }
    for (i = 0; i < count; i++)
    {
        memset(&entryNames[i], 0, sizeof(RASENTRYNAMEA));
        entryNames[i].dwSize = sizeof(RASENTRYNAMEA);
        entryNames[i].dwFlags = REN_AllUsers;
        copy_text(entryNames[i].szEntryName, entries[i].name, sizeof(entryNames[i].szEntryName));
        copy_text(entryNames[i].szPhonebookPath, phonebook_path(phonebook), sizeof(entryNames[i].szPhonebookPath));
    }
    *bufferSize = needed;
    free(entries);
    return 0;
}

DWORD RasGetCredentialsA(const char *phonebook, const char *entryName, RASCREDENTIALSA *credentials)
{
    ENTRY entry;
    DWORD wanted;
    if (credentials->dwSize != sizeof(RASCREDENTIALSA))
    {
        return ERROR_INVALID_SIZE;
    }
    if (!find_entry(phonebook, entryName, &entry))
    {
        return ERROR_CANNOT_FIND_PHONEBOOK_ENTRY;
    }
    wanted = credentials->dwMask;
    memset((char *)credentials + 2 * sizeof(DWORD), 0, sizeof(RASCREDENTIALSA) - 2 * sizeof(DWORD));
    credentials->dwMask = wanted & (RASCM_UserName | RASCM_Password);
    if (wanted & RASCM_UserName)
    {
        copy_text(credentials->szUserName, entry.user, sizeof(credentials->szUserName));
    }
    if (wanted & RASCM_Password)
    {
        copy_text(credentials->szPassword, entry.password, sizeof(credentials->szPassword));
    }
    return 0;
}

/* ---------------------------------------------------------------- connections */

typedef struct
{
    int socket;
    void *event;
    int watching;
    pthread_t watcher;
} CONNECTION;

/* Opens a TCP connection to "host:port"; -1 when nothing accepts it. */
static int open_tcp(const char *phoneNumber)
{
    char host[129];
    char *port;
    struct addrinfo hints;
    struct addrinfo *addresses;
    struct addrinfo *address;
    int result = -1;

    copy_text(host, phoneNumber, sizeof(host));
    port = strrchr(host, ':');
    if (port == NULL)
    {
        return -1;
    }
    *port++ = '\0';
    memset(&hints, 0, sizeof(hints));
    hints.ai_family = AF_UNSPEC;
    hints.ai_socktype = SOCK_STREAM;
    if (getaddrinfo(host, port, &hints, &addresses) != 0)
    {
        return -1;
    }
    for (address = addresses; address != NULL && result < 0; address = address->ai_next)
    {
        result = socket(address->ai_family, address->ai_socktype, address->ai_protocol);
        if (result >= 0 && connect(result, address->ai_addr, address->ai_addrlen) != 0)
        {
            close(result);
            result = -1;
        }
    }
    freeaddrinfo(addresses);
    return result;
}

DWORD RasDialA(void *extensions, const char *phonebook, RASDIALPARAMSA *parameters, DWORD notifierType, void *notifier, CONNECTION **connection)
{
    ENTRY entry;
    CONNECTION *opened;
    int socket;
    (void)extensions;
    (void)notifierType;
    (void)notifier;

    if (parameters->dwSize != sizeof(RASDIALPARAMSA))
    {
        return ERROR_INVALID_SIZE;
    }
    if (!find_entry(phonebook, parameters->szEntryName, &entry))
    {
        return ERROR_CANNOT_FIND_PHONEBOOK_ENTRY;
    }
    if (strcmp(parameters->szUserName, entry.user) != 0 || strcmp(parameters->szPassword, entry.password) != 0)
    {
        return ERROR_AUTHENTICATION_FAILURE;
    }
    socket = open_tcp(parameters->szPhoneNumber[0] != '\0' ? parameters->szPhoneNumber : entry.phoneNumber);
    if (socket < 0)
    {
        return ERROR_AUTOMATIC_VPN_FAILED;
    }
    opened = calloc(1, sizeof(CONNECTION));
    opened->socket = socket;
    *connection = opened;
    return 0;
}

/* Reads until the connection ends, from either side, then signals the caller's event. */
static void *watch_connection(void *argument)
{
    CONNECTION *connection = argument;
    char buffer[256];
    while (recv(connection->socket, buffer, sizeof(buffer), 0) > 0)
    {
    }
    SetEvent(connection->event);
    return NULL;
}

DWORD RasConnectionNotificationA(CONNECTION *connection, void *event, DWORD flags)
{
    if ((flags & RASCN_Disconnection) && !connection->watching)
    {
        connection->event = event;
        connection->watching = pthread_create(&connection->watcher, NULL, watch_connection, connection) == 0;
    }
    return 0;
}

DWORD RasHangUpA(CONNECTION *connection)
{
    shutdown(connection->socket, SHUT_RDWR);
    if (connection->watching)
    {
        pthread_join(connection->watcher, NULL);
    }
    close(connection->socket);
    free(connection);
    return 0;
}
