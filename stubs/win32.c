/*
 * A plain stand-in for the Windows DLLs Kernel32.dll and Rpcrt4.dll, which don't exist under Mono on Linux: the seven
 * entry points that Activation.GetSysInfo (src/Activation.cs) calls, in its signatures and struct layouts, answered
 * from this machine. Strings come as Mono passes them on Linux, in UTF-8. Stubs.csproj builds it with gcc into
 * libwin32stub.so beside Cylerio.Support.dll, whose Cylerio.Support.dll.config maps both DLLs to it.
 */
#include <stdint.h>
#include <string.h>
#include <time.h>
#include <unistd.h>
#include <ifaddrs.h>
#include <net/if.h>
#include <netpacket/packet.h>
#include <sys/random.h>
#include <sys/statvfs.h>
#include <sys/sysinfo.h>

typedef struct
{
	uint32_t Data1;
	uint16_t Data2;
	uint16_t Data3;
	uint8_t Data4[8];
} GUID;

typedef struct
{
	uint32_t OemID, PageSize, lpMinimumApplicationAddress, lpMaximumApplicationAddress, dwActiveProcessorMask,
		dwNumberOfProcessors, dwProcessorType, dwAllocationGranularity, dwProcessorID;
} SYSTEM_INFO;

typedef struct
{
	uint32_t dwLength, dwMemoryLoad, dwTotalPhys, dwAvailPhys, dwTotalPageFile, dwAvailPageFile, dwTotalVirtual,
		dwAvailVirtual;
} MEMORYSTATUS;

#if defined(__x86_64__)
#define PROCESSOR_ARCHITECTURE 9 /* AMD64 */
#define PROCESSOR_TYPE 8664
#elif defined(__aarch64__)
#define PROCESSOR_ARCHITECTURE 12 /* ARM64 */
#define PROCESSOR_TYPE 0
#else
#define PROCESSOR_ARCHITECTURE 0xFFFF /* unknown */
#define PROCESSOR_TYPE 0
#endif

/* A drive such as "C:\" stands for the root of this machine's file system. */
static const char *unix_path(const char *path)
{
	return (path == NULL || (path[0] != 0 && path[1] == ':')) ? "/" : path;
}

/* GlobalMemoryStatus gives at most 4 GB. */
static uint32_t capped(uint64_t n)
{
	return n > 0xFFFFFFFFu ? 0xFFFFFFFFu : (uint32_t)n;
}

uint32_t GetVolumeInformation(const char *root, char *volumeName, uint32_t volumeNameSize, uint32_t *serial,
	uint32_t *maxComponentLength, uint32_t *fileSystemFlags, char *fileSystemName, uint32_t fileSystemNameSize)
{
	struct statvfs fs;
	if (statvfs(unix_path(root), &fs) != 0)
		return 0;
	*serial = (uint32_t)(fs.f_fsid ^ ((uint64_t)fs.f_fsid >> 32));
	*maxComponentLength = (uint32_t)fs.f_namemax;
	*fileSystemFlags = 3; /* FILE_CASE_SENSITIVE_SEARCH | FILE_CASE_PRESERVED_NAMES */
	if (volumeNameSize > 0)
		volumeName[0] = 0;
	if (fileSystemNameSize > 0)
		fileSystemName[0] = 0;
	return 1;
}

void GlobalMemoryStatus(MEMORYSTATUS *status)
{
	struct sysinfo si;
	uint64_t total, avail;
	sysinfo(&si);
	total = (uint64_t)si.totalram * si.mem_unit;
	avail = (uint64_t)si.freeram * si.mem_unit;
	status->dwLength = sizeof(MEMORYSTATUS);
	status->dwMemoryLoad = total ? (uint32_t)(100 - avail * 100 / total) : 0;
	status->dwTotalPhys = capped(total);
	status->dwAvailPhys = capped(avail);
	status->dwTotalPageFile = capped(total + (uint64_t)si.totalswap * si.mem_unit);
	status->dwAvailPageFile = capped(avail + (uint64_t)si.freeswap * si.mem_unit);
	status->dwTotalVirtual = status->dwAvailVirtual = 0xFFFFFFFFu; /* a 64-bit address space, capped */
}

void GetSystemInfo(SYSTEM_INFO *info)
{
	long processors = sysconf(_SC_NPROCESSORS_ONLN);
	memset(info, 0, sizeof(SYSTEM_INFO));
	info->OemID = PROCESSOR_ARCHITECTURE;
	info->PageSize = (uint32_t)sysconf(_SC_PAGESIZE);
	info->lpMinimumApplicationAddress = 0x10000;
	info->lpMaximumApplicationAddress = 0x7FFEFFFF;
	info->dwActiveProcessorMask = processors >= 32 ? 0xFFFFFFFFu : (1u << processors) - 1;
	info->dwNumberOfProcessors = (uint32_t)processors;
	info->dwProcessorType = PROCESSOR_TYPE;
	info->dwAllocationGranularity = 0x10000;
}

uint32_t GetDiskFreeSpaceEx(const char *directory, uint64_t *freeAvailable, uint64_t *total, uint64_t *totalFree)
{
	struct statvfs fs;
	if (statvfs(unix_path(directory), &fs) != 0)
		return 0;
	*freeAvailable = (uint64_t)fs.f_bavail * fs.f_frsize;
	*total = (uint64_t)fs.f_blocks * fs.f_frsize;
	*totalFree = (uint64_t)fs.f_bfree * fs.f_frsize;
	return 1;
}

uint32_t GetDriveType(const char *root)
{
	struct statvfs fs;
	return statvfs(unix_path(root), &fs) == 0 ? 3 : 1; /* DRIVE_FIXED, or DRIVE_NO_ROOT_DIR */
}

uint32_t UuidCreate(GUID *uuid)
{
	getrandom(uuid, sizeof(GUID), 0);
	uuid->Data3 = (uuid->Data3 & 0x0FFF) | 0x4000; /* version 4: random */
	uuid->Data4[0] = (uuid->Data4[0] & 0x3F) | 0x80;
	return 0; /* RPC_S_OK */
}

/* A time-based UUID whose last six bytes are the MAC address of a network interface. */
uint32_t UuidCreateSequential(GUID *uuid)
{
	static const uint8_t none[6];
	struct ifaddrs *list, *i;
	struct timespec now;
	uint64_t t;
	uint32_t status = 1824; /* RPC_S_UUID_LOCAL_ONLY: no network interface, a random node */

	UuidCreate(uuid);
	clock_gettime(CLOCK_REALTIME, &now);
	t = (uint64_t)now.tv_sec * 10000000 + now.tv_nsec / 100 + 0x01B21DD213814000ULL; /* 100 ns since 1582-10-15 */
	uuid->Data1 = (uint32_t)t;
	uuid->Data2 = (uint16_t)(t >> 32);
	uuid->Data3 = (uint16_t)((t >> 48) & 0x0FFF) | 0x1000; /* version 1: time and node */
	if (getifaddrs(&list) != 0)
		return status;
	for (i = list; i != NULL; i = i->ifa_next)
	{
		struct sockaddr_ll *link = (struct sockaddr_ll *)i->ifa_addr;
		if (link != NULL && link->sll_family == AF_PACKET && link->sll_halen == 6 && !(i->ifa_flags & IFF_LOOPBACK)
			&& memcmp(link->sll_addr, none, 6) != 0)
		{
			memcpy(uuid->Data4 + 2, link->sll_addr, 6);
			status = 0;
			break;
		}
	}
	freeifaddrs(list);
	return status;
}
