// Stand-in for the console platform's native users library (libUsers): the users on the console
// and their profiles, the sign-in account picker, sign-out, display-info, controller-pairing,
// audio-device and app-current-user events, gamer and application pictures, and the live
// context's trace level. It answers from the data file named by CONSOLE_DATA (see data.h):
//   user        the users; those with signedin=1 are on the console at InitializePlugin, the
//               others can be signed in with RequestSignIn
//   apppicture  picture=<bytes> the application picture's content
// The exports named StandIn_* are not the platform's: tests and the example call them to make the
// platform raise its events (sign-out, user removal, display info, pairing, audio devices, app
// current user) and to read back the trace level.
#include "data.h"
#include <algorithm>
#include <cstdint>
#include <cstdio>
#include <memory>

namespace
{
    typedef void (*UserChangeCallback)(int id, bool wasAdded);
    typedef void (*UserObjectCallback)(int id);
    typedef void (*SignOutStartedCallback)(int id, void* deferral);
    typedef void (*SignInCompleteCallback)(int resultType, int userId);
    typedef void (*PairingCallback)(const char16_t* controllerType, uint64_t controllerId, int previousUserId, int userId);
    typedef void (*NoticeCallback)();

    // Layout of the managed CommonProfile: ANSI strings, then ints (its bool is a 4-byte BOOL).
    struct CommonProfile
    {
        const char* OnlineID;
        const char* UID;
        int32_t UIDSize;
        int32_t Id;
        int32_t IsSignedIn;
    };

    // Layout of the managed PlatformProfile: UTF-16 strings, an int array, then the scalars.
    struct PlatformProfile
    {
        const char16_t* OnlineHash;
        const char16_t* ApplicationDisplayName;
        const char16_t* GameDisplayName;
        const int32_t* Privileges;
        int32_t PrivilegeCount;
        int32_t AgeGroup;
        uint32_t GamerScore;
        int32_t Reputation;
        bool IsGuest;
        int32_t SponsorId;
    };

    struct UserState
    {
        int id = 0;
        std::string gamertag, xuid, picture;
        bool signedIn = false, guest = false;
        int sponsor = -1, age = 0, reputation = 0, traceLevel = 0;
        unsigned gamerscore = 0;
        std::vector<int32_t> privileges;
        std::vector<uint64_t> controllers;
        uint64_t tracking = 0;
        // UTF-16 strings lent to PlatformProfile.
        std::u16string onlineHash, displayName;
    };

    struct PngData
    {
        std::vector<unsigned char> bytes;
    };

    struct AudioDeviceArgs
    {
        int userId;
    };

    std::mutex gLock;
    std::vector<std::unique_ptr<UserState>> gAll; // data order
    std::vector<UserState*> gConsole;             // the console's user list; position = index
    std::string gAppPicture;
    int gAppCurrentUserId = -1;

    UserChangeCallback gUsersChanged;
    UserObjectCallback gSignedIn, gSignedOut, gDisplayInfoChanged;
    SignOutStartedCallback gSignOutStarted;
    ObjectCallback gAudioAdded, gAudioChanged, gAudioRemoved;
    PairingCallback gPairingChanged;
    NoticeCallback gAppCurrentUserChanged;

    template <typename F> void Remove(F& slot, F callback)
    {
        std::lock_guard<std::mutex> lock(gLock);
        if (slot == callback)
            slot = nullptr;
    }
    template <typename F> void Register(F& slot, F callback)
    {
        std::lock_guard<std::mutex> lock(gLock);
        slot = callback;
    }
    template <typename F> F Get(F& slot)
    {
        std::lock_guard<std::mutex> lock(gLock);
        return slot;
    }

    void SetDisplayName(UserState& u, const std::string& gamertag)
    {
        u.gamertag = gamertag;
        u.displayName = ToU16(gamertag);
    }

    UserState* ById(int id)
    {
        for (auto& u : gAll)
            if (u->id == id)
                return u.get();
        return nullptr;
    }

    int IndexOf(int id)
    {
        for (size_t i = 0; i < gConsole.size(); i++)
            if (gConsole[i]->id == id)
                return (int)i;
        return -1;
    }

    UserState* AtIndex(int idx)
    {
        return idx >= 0 && idx < (int)gConsole.size() ? gConsole[idx] : nullptr;
    }

    void Load()
    {
        std::lock_guard<std::mutex> lock(gLock);
        gAll.clear();
        gConsole.clear();
        for (const Record& r : Records("user"))
        {
            std::unique_ptr<UserState> u(new UserState());
            u->id = (int)r.num("id");
            SetDisplayName(*u, r.get("gamertag"));
            u->xuid = r.get("xuid");
            u->onlineHash = ToU16(Digest(u->xuid)); // the user's hash as the services know it
            u->signedIn = r.num("signedin") != 0;
            u->guest = r.num("guest") != 0;
            u->sponsor = (int)r.num("sponsor", -1);
            for (const std::string& p : r.list("privileges"))
                u->privileges.push_back((int32_t)std::strtol(p.c_str(), nullptr, 0));
            u->age = (int)r.num("age");
            u->gamerscore = (unsigned)r.unum("gamerscore");
            u->reputation = (int)r.num("reputation");
            for (const std::string& c : r.list("controllers"))
                u->controllers.push_back(std::strtoull(c.c_str(), nullptr, 0));
            u->tracking = r.unum("tracking");
            u->picture = r.get("picture");
            if (u->signedIn)
                gConsole.push_back(u.get());
            gAll.push_back(std::move(u));
        }
        gAppPicture = First("apppicture").get("picture");
        gAppCurrentUserId = gConsole.empty() ? -1 : gConsole[0]->id;
    }

    // --- PNG: 8-bit greyscale, size x size, pixels cycling through the source bytes, stored deflate.
    uint32_t Crc(const unsigned char* p, size_t n, uint32_t c = 0xffffffffu)
    {
        for (size_t i = 0; i < n; i++)
        {
            c ^= p[i];
            for (int k = 0; k < 8; k++)
                c = (c >> 1) ^ (0xedb88320u & (0u - (c & 1)));
        }
        return c;
    }

    void Be32(std::vector<unsigned char>& out, uint32_t v)
    {
        for (int s = 24; s >= 0; s -= 8)
            out.push_back((unsigned char)(v >> s));
    }

    void Chunk(std::vector<unsigned char>& png, const char* type, const std::vector<unsigned char>& data)
    {
        Be32(png, (uint32_t)data.size());
        std::vector<unsigned char> body(type, type + 4);
        body.insert(body.end(), data.begin(), data.end());
        png.insert(png.end(), body.begin(), body.end());
        Be32(png, Crc(body.data(), body.size()) ^ 0xffffffffu);
    }

    std::vector<unsigned char> MakePng(const std::string& source, int size)
    {
        std::vector<unsigned char> raw;
        for (int y = 0; y < size; y++)
        {
            raw.push_back(0); // filter: none
            for (int x = 0; x < size; x++)
                raw.push_back(source.empty() ? 128 : (unsigned char)source[(size_t)(y * size + x) % source.size()]);
        }
        std::vector<unsigned char> z = {0x78, 0x01};
        for (size_t pos = 0; pos < raw.size();)
        {
            size_t n = std::min<size_t>(65535, raw.size() - pos);
            z.push_back(pos + n == raw.size() ? 1 : 0);
            z.push_back((unsigned char)n);
            z.push_back((unsigned char)(n >> 8));
            z.push_back((unsigned char)~n);
            z.push_back((unsigned char)(~n >> 8));
            z.insert(z.end(), raw.begin() + pos, raw.begin() + pos + n);
            pos += n;
        }
        uint32_t a = 1, b = 0;
        for (unsigned char c : raw)
        {
            a = (a + c) % 65521;
            b = (b + a) % 65521;
        }
        Be32(z, (b << 16) | a);

        std::vector<unsigned char> png = {0x89, 'P', 'N', 'G', '\r', '\n', 0x1a, '\n'};
        std::vector<unsigned char> ihdr;
        Be32(ihdr, (uint32_t)size);
        Be32(ihdr, (uint32_t)size);
        ihdr.insert(ihdr.end(), {8, 0, 0, 0, 0}); // depth 8, greyscale, deflate, no filter, no interlace
        Chunk(png, "IHDR", ihdr);
        Chunk(png, "IDAT", z);
        Chunk(png, "IEND", {});
        return png;
    }

    // Picture.Size: Small, Medium, Large.
    int PictureSide(int size)
    {
        return size == 0 ? 64 : size == 1 ? 208 : 424;
    }

    bool StartPicture(int idx, int size, ObjectCallback callback, void* userData, bool application)
    {
        std::string source;
        {
            std::lock_guard<std::mutex> lock(gLock);
            UserState* u = AtIndex(idx);
            if (!u || size < 0 || size > 2)
                return false;
            source = application ? gAppPicture : u->picture;
        }
        Post([=] {
            PngData* png = new PngData();
            png->bytes = MakePng(source, PictureSide(size));
            callback(0, png, userData);
        });
        return true;
    }

    void FireAudio(int kind, int userId)
    {
        ObjectCallback callback = Get(kind == 0 ? gAudioAdded : kind == 1 ? gAudioChanged : gAudioRemoved);
        if (callback)
            callback(0, new AudioDeviceArgs{userId}, nullptr);
    }
}

EXPORT void LogCallbackException(const char16_t* message)
{
    std::fprintf(stderr, "Users: exception in callback: %s\n", FromU16(message).c_str());
}

EXPORT void LogError(const char16_t* message)
{
    std::fprintf(stderr, "Users: %s\n", FromU16(message).c_str());
}

EXPORT int InitializePlugin(int)
{
    Load();
    return 0;
}

EXPORT int GetNumUsers()
{
    std::lock_guard<std::mutex> lock(gLock);
    return (int)gConsole.size();
}

EXPORT bool IsSignedIn()
{
    std::lock_guard<std::mutex> lock(gLock);
    for (UserState* u : gConsole)
        if (u->signedIn)
            return true;
    return false;
}

// Signs in the first user of the data who is not signed in; one not yet on the console is added.
EXPORT bool RequestSignIn(int, uint64_t, SignInCompleteCallback callback)
{
    Post([callback] {
        int id = -1;
        bool added = false;
        {
            std::lock_guard<std::mutex> lock(gLock);
            for (auto& u : gAll)
            {
                if (!u->signedIn)
                {
                    u->signedIn = true;
                    id = u->id;
                    if (IndexOf(id) < 0)
                    {
                        gConsole.push_back(u.get());
                        added = true;
                    }
                    break;
                }
            }
        }
        if (id >= 0)
        {
            if (added && Get(gUsersChanged))
                Get(gUsersChanged)(id, true);
            if (Get(gSignedIn))
                Get(gSignedIn)(id);
        }
        callback(id >= 0 ? 1 : 0, id);
    });
    return true;
}

EXPORT int FindUserIndexById(int id)
{
    std::lock_guard<std::mutex> lock(gLock);
    return IndexOf(id);
}

EXPORT int FindUserIndexByTrackingId(uint64_t trackingId)
{
    std::lock_guard<std::mutex> lock(gLock);
    for (size_t i = 0; i < gConsole.size(); i++)
        if (gConsole[i]->tracking == trackingId)
            return (int)i;
    return -1;
}

EXPORT bool GetCommonProfile(int idx, CommonProfile* profile)
{
    std::lock_guard<std::mutex> lock(gLock);
    UserState* u = AtIndex(idx);
    if (!u)
        return false;
    profile->OnlineID = u->gamertag.c_str();
    profile->UID = u->xuid.c_str();
    profile->UIDSize = (int32_t)u->xuid.size();
    profile->Id = u->id;
    profile->IsSignedIn = u->signedIn;
    return true;
}

// The live profile exists only while the user is signed in.
EXPORT bool GetPlatformProfile(int idx, PlatformProfile* profile)
{
    std::lock_guard<std::mutex> lock(gLock);
    UserState* u = AtIndex(idx);
    if (!u || !u->signedIn)
        return false;
    profile->OnlineHash = u->onlineHash.c_str();
    profile->ApplicationDisplayName = u->displayName.c_str();
    profile->GameDisplayName = u->displayName.c_str();
    profile->Privileges = u->privileges.data();
    profile->PrivilegeCount = (int32_t)u->privileges.size();
    profile->AgeGroup = u->age;
    profile->GamerScore = u->gamerscore;
    profile->Reputation = u->reputation;
    profile->IsGuest = u->guest;
    profile->SponsorId = u->sponsor;
    return true;
}

// Fails when the user is unknown or has more controllers than the buffer holds.
EXPORT bool GetPairedControllerIds(int idx, uint64_t* ids, int capacity, int* count)
{
    std::lock_guard<std::mutex> lock(gLock);
    UserState* u = AtIndex(idx);
    *count = 0;
    if (!u || (int)u->controllers.size() > capacity)
        return false;
    for (uint64_t c : u->controllers)
        ids[(*count)++] = c;
    return true;
}

EXPORT bool GetGamerPictureAsync(int idx, int size, ObjectCallback callback, void* userData)
{
    return StartPicture(idx, size, callback, userData, false);
}

EXPORT bool GetApplicationPictureAsync(int idx, int size, ObjectCallback callback, void* userData)
{
    return StartPicture(idx, size, callback, userData, true);
}

EXPORT const unsigned char* PicturePngData_Data(PngData* self)
{
    return self->bytes.data();
}

EXPORT unsigned PicturePngData_Length(PngData* self)
{
    return (unsigned)self->bytes.size();
}

EXPORT void PicturePngData_Dispose(PngData* self)
{
    delete self;
}

EXPORT int AudioDeviceAddedEventArgs_UserId(AudioDeviceArgs* self) { return self->userId; }
EXPORT int AudioDeviceChangedEventArgs_UserId(AudioDeviceArgs* self) { return self->userId; }
EXPORT int AudioDeviceRemovedEventArgs_UserId(AudioDeviceArgs* self) { return self->userId; }
EXPORT void AudioDeviceAddedEventArgs_Dispose(AudioDeviceArgs* self) { delete self; }
EXPORT void AudioDeviceChangedEventArgs_Dispose(AudioDeviceArgs* self) { delete self; }
EXPORT void AudioDeviceRemovedEventArgs_Dispose(AudioDeviceArgs* self) { delete self; }

EXPORT void SetTraceLevelForUsersLiveContext(int id, int traceLevel)
{
    std::lock_guard<std::mutex> lock(gLock);
    if (UserState* u = ById(id))
        u->traceLevel = traceLevel;
}

EXPORT int GetAppCurrentUserId()
{
    std::lock_guard<std::mutex> lock(gLock);
    return gAppCurrentUserId;
}

EXPORT void RegisterUsersChangedCallback(UserChangeCallback cb) { Register(gUsersChanged, cb); }
EXPORT void RemoveUsersChangedCallback(UserChangeCallback cb) { Remove(gUsersChanged, cb); }
EXPORT void RegisterUserSignedInCallback(UserObjectCallback cb) { Register(gSignedIn, cb); }
EXPORT void RemoveUserSignedInCallback(UserObjectCallback cb) { Remove(gSignedIn, cb); }
EXPORT void RegisterUserSignedOutCallback(UserObjectCallback cb) { Register(gSignedOut, cb); }
EXPORT void RemoveUserSignedOutCallback(UserObjectCallback cb) { Remove(gSignedOut, cb); }
EXPORT void RegisterUserDisplayInfoChangedCallback(UserObjectCallback cb) { Register(gDisplayInfoChanged, cb); }
EXPORT void RemoveUserDisplayInfoChangedCallback(UserObjectCallback cb) { Remove(gDisplayInfoChanged, cb); }
EXPORT void RegisterUserSignOutStartedCallback(SignOutStartedCallback cb) { Register(gSignOutStarted, cb); }
EXPORT void RemoveUserSignOutStartedCallback(SignOutStartedCallback cb) { Remove(gSignOutStarted, cb); }
EXPORT void RegisterAudioDeviceAddedCallback(ObjectCallback cb) { Register(gAudioAdded, cb); }
EXPORT void RemoveAudioDeviceAddedCallback(ObjectCallback cb) { Remove(gAudioAdded, cb); }
EXPORT void RegisterAudioDeviceChangedCallback(ObjectCallback cb) { Register(gAudioChanged, cb); }
EXPORT void RemoveAudioDeviceChangedCallback(ObjectCallback cb) { Remove(gAudioChanged, cb); }
EXPORT void RegisterAudioDeviceRemovedCallback(ObjectCallback cb) { Register(gAudioRemoved, cb); }
EXPORT void RemoveAudioDeviceRemovedCallback(ObjectCallback cb) { Remove(gAudioRemoved, cb); }
EXPORT void RegisterControllerPairingChangedNativeCallback(PairingCallback cb) { Register(gPairingChanged, cb); }
EXPORT void RemoveControllerPairingChangedNativeCallback(PairingCallback cb) { Remove(gPairingChanged, cb); }
EXPORT void RegisterAppCurrentUserChangedCallback(NoticeCallback cb) { Register(gAppCurrentUserChanged, cb); }
EXPORT void RemoveAppCurrentUserChangedCallback(NoticeCallback cb) { Remove(gAppCurrentUserChanged, cb); }

// --- Triggers for tests and the example: the platform raises the event a little later.

// The user starts signing out (no deferral handle is given), then is signed out; they stay on the
// console's list.
EXPORT void StandIn_SignOut(int id)
{
    Post([id] {
        {
            std::lock_guard<std::mutex> lock(gLock);
            if (IndexOf(id) < 0 || !ById(id)->signedIn)
                return;
        }
        if (Get(gSignOutStarted))
            Get(gSignOutStarted)(id, nullptr);
        {
            std::lock_guard<std::mutex> lock(gLock);
            ById(id)->signedIn = false;
        }
        if (Get(gSignedOut))
            Get(gSignedOut)(id);
    });
}

// The user leaves the console's list (and is signed out).
EXPORT void StandIn_RemoveUser(int id)
{
    Post([id] {
        {
            std::lock_guard<std::mutex> lock(gLock);
            int idx = IndexOf(id);
            if (idx < 0)
                return;
            gConsole[idx]->signedIn = false;
            gConsole.erase(gConsole.begin() + idx);
        }
        if (Get(gUsersChanged))
            Get(gUsersChanged)(id, false);
    });
}

EXPORT void StandIn_SetGamertag(int id, const char16_t* gamertag)
{
    std::string name = FromU16(gamertag);
    Post([id, name] {
        {
            std::lock_guard<std::mutex> lock(gLock);
            UserState* u = ById(id);
            if (!u)
                return;
            SetDisplayName(*u, name);
        }
        if (Get(gDisplayInfoChanged))
            Get(gDisplayInfoChanged)(id);
    });
}

// Pairs the controller with the user (-1: with no one), taking it from its previous user.
EXPORT void StandIn_PairController(const char16_t* controllerType, uint64_t controllerId, int userId)
{
    std::u16string type = Copy(controllerType);
    Post([type, controllerId, userId] {
        int previous = -1, next = -1;
        {
            std::lock_guard<std::mutex> lock(gLock);
            for (auto& u : gAll)
            {
                auto& c = u->controllers;
                for (size_t i = 0; i < c.size(); i++)
                    if (c[i] == controllerId)
                    {
                        previous = u->id;
                        c.erase(c.begin() + i);
                        break;
                    }
            }
            if (UserState* u = ById(userId))
            {
                u->controllers.push_back(controllerId);
                next = userId;
            }
        }
        if (Get(gPairingChanged))
            Get(gPairingChanged)(type.c_str(), controllerId, previous, next);
    });
}

// kind: 0 added, 1 changed, 2 removed.
EXPORT void StandIn_AudioDevice(int kind, int userId)
{
    Post([kind, userId] { FireAudio(kind, userId); });
}

EXPORT void StandIn_SetAppCurrentUser(int id)
{
    Post([id] {
        {
            std::lock_guard<std::mutex> lock(gLock);
            gAppCurrentUserId = id;
        }
        if (Get(gAppCurrentUserChanged))
            Get(gAppCurrentUserChanged)();
    });
}

EXPORT int StandIn_GetTraceLevel(int id)
{
    std::lock_guard<std::mutex> lock(gLock);
    UserState* u = ById(id);
    return u ? u->traceLevel : -1;
}
