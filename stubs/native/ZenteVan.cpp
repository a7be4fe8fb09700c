// Stand-in for the console platform's native presence and text-check library (libZenteVan): the
// presence service (presence records of users, their devices, titles and broadcasts; setting the
// signed-in user's own presence; device and title presence-change subscriptions) and the string
// verification service. It answers from the data file named by CONSOLE_DATA (see data.h):
//   user         the local users; a call for a user who is missing or not signed in does not start
//   friend       user=<local id> group=<social group> xuid   (the members of a social group)
//   title        id=<our title id>   (the title SetPresenceAsync reports); listing name=<its name>
//   presence     xuid state=<user state>
//   device       xuid type=<device type>
//   titlepresence xuid device=<device type> id name active view presence modified [broadcast provider session start viewers]
//   richpresence id=<presence id> text   (the string a presence id shows)
//   blocklist    words=<blocked words>   (a string holding one, in any case, is offensive)
// Presence records are kept in memory from the file and changed by SetPresence*; they are read
// again when CONSOLE_DATA names another file. Device presence changes come only from the
// test-only export PresenceService_TestDevicePresenceChange.
#include "data.h"
#include <algorithm>
#include <cctype>
#include <cstdint>
#include <cstdio>
#include <ctime>
#include <set>

namespace
{
    enum { StateUnknown = 0, StateOnline = 1, StateAway = 2, StateOffline = 3 };
    enum { DeviceXboxOne = 7 };
    enum { DetailDefault = 0, DetailUser = 1, DetailDevice = 2, DetailTitle = 3, DetailAll = 4 };
    enum { TitleStarted = 1, TitleEnded = 2 };
    enum { ViewFullScreen = 1 };
    enum { SubPendingSubscribe = 1, SubSubscribed = 2, SubClosed = 4 };
    enum { VerifySuccess = 0, VerifyOffensive = 1 };

    struct Broadcast
    {
        std::u16string id, provider, session;
        uint64_t start;
        uint32_t viewers;
    };

    struct Title
    {
        uint32_t id;
        std::u16string name, presence;
        int active;
        uint32_t view;
        uint64_t modified;
        bool hasBroadcast;
        Broadcast broadcast;
    };

    struct Device
    {
        uint32_t type;
        std::vector<Title> titles;
    };

    struct Presence
    {
        std::u16string xuid;
        uint32_t state;
        std::vector<Device> devices;
    };

    // Lists handed to managed code own copies of their items; GetAt gives a further copy that the
    // element's own Dispose frees.
    template <class T> struct List
    {
        std::vector<T> items;
    };

    struct PresenceData
    {
        std::u16string scid, id;
        std::vector<std::u16string> tokens;
    };

    struct DeviceChange
    {
        std::u16string xuid;
        uint32_t type;
        int loggedOn;
    };

    struct TitleChange
    {
        std::u16string xuid;
        uint32_t titleId;
        uint32_t state;
    };

    struct Subscription
    {
        bool device;
        std::u16string xuid, uri;
        uint32_t titleId;
        uint32_t id;
        int state;
        ObjectCallback callback;
        void* userData;
    };

    struct VerifyResult
    {
        uint32_t code;
        std::u16string offending;
        bool hasOffending;
    };

    // Guards the presence records and the subscriptions; recursive because a change callback may
    // call back in (e.g. dispose its subscription).
    std::recursive_mutex g_Mutex;
    std::string g_Path;
    std::map<std::u16string, Presence> g_Presence;
    std::set<Subscription*> g_Subscriptions;
    uint32_t g_NextSubscriptionId = 1;

    uint64_t NowFileTime()
    {
        return (uint64_t)std::time(nullptr) * 10000000ULL + 116444736000000000ULL;
    }

    // (Re)loads the presence records when CONSOLE_DATA names a file other than the one loaded.
    void LoadPresence()
    {
        const char* path = std::getenv("CONSOLE_DATA");
        std::string current = path ? path : "";
        if (current == g_Path && !g_Path.empty())
            return;
        g_Path = current;
        g_Presence.clear();
        for (const Record& r : Records("presence"))
        {
            Presence& p = g_Presence[ToU16(r.get("xuid"))];
            p.xuid = ToU16(r.get("xuid"));
            p.state = (uint32_t)r.unum("state");
        }
        for (const Record& r : Records("device"))
        {
            auto it = g_Presence.find(ToU16(r.get("xuid")));
            if (it != g_Presence.end())
                it->second.devices.push_back(Device{ (uint32_t)r.unum("type"), {} });
        }
        for (const Record& r : Records("titlepresence"))
        {
            auto it = g_Presence.find(ToU16(r.get("xuid")));
            if (it == g_Presence.end())
                continue;
            for (Device& d : it->second.devices)
                if (d.type == r.unum("device"))
                {
                    Title t;
                    t.id = (uint32_t)r.unum("id");
                    t.name = ToU16(r.get("name"));
                    t.presence = ToU16(r.get("presence"));
                    t.active = (int)r.num("active");
                    t.view = (uint32_t)r.unum("view");
                    t.modified = r.unum("modified");
                    t.hasBroadcast = !r.get("broadcast").empty();
                    t.broadcast = Broadcast{ ToU16(r.get("broadcast")), ToU16(r.get("provider")), ToU16(r.get("session")), r.unum("start"), (uint32_t)r.unum("viewers") };
                    d.titles.push_back(t);
                }
        }
    }

    // The stored record of xuid; a user the service has no record of is offline.
    Presence Lookup(const std::u16string& xuid)
    {
        auto it = g_Presence.find(xuid);
        if (it != g_Presence.end())
            return it->second;
        return Presence{ xuid, StateOffline, {} };
    }

    struct Filter
    {
        std::vector<uint32_t> deviceTypes, titleIds;
        int detail = DetailDefault;
        bool onlineOnly = false, broadcastingOnly = false;
    };

    // Applies the Ex filters: devices and titles not asked for are left out, a user with none left
    // of an asked-for kind, offline when only online users are asked for, or without a broadcast
    // when only broadcasting users are asked for is left out; the detail level then trims what
    // each record carries (Default gives everything). Returns false when the user is left out.
    bool ApplyFilter(const Filter& f, Presence& p)
    {
        if (f.onlineOnly && p.state != StateOnline)
            return false;
        std::vector<Device> devices;
        bool broadcasting = false;
        for (Device d : p.devices)
        {
            if (!f.deviceTypes.empty() && std::find(f.deviceTypes.begin(), f.deviceTypes.end(), d.type) == f.deviceTypes.end())
                continue;
            std::vector<Title> titles;
            for (const Title& t : d.titles)
                if (f.titleIds.empty() || std::find(f.titleIds.begin(), f.titleIds.end(), t.id) != f.titleIds.end())
                {
                    titles.push_back(t);
                    broadcasting = broadcasting || t.hasBroadcast;
                }
            if (!f.titleIds.empty() && titles.empty())
                continue;
            d.titles = titles;
            devices.push_back(d);
        }
        if ((!f.deviceTypes.empty() || !f.titleIds.empty()) && devices.empty())
            return false;
        if (f.broadcastingOnly && !broadcasting)
            return false;
        p.devices = devices;
        if (f.detail == DetailUser)
            p.devices.clear();
        for (Device& d : p.devices)
        {
            if (f.detail == DetailDevice)
                d.titles.clear();
            if (f.detail == DetailTitle)
                for (Title& t : d.titles)
                {
                    t.presence.clear();
                    t.hasBroadcast = false;
                }
        }
        return true;
    }

    List<Presence>* Query(const std::vector<std::u16string>& xuids, const Filter& f)
    {
        std::lock_guard<std::recursive_mutex> lock(g_Mutex);
        LoadPresence();
        List<Presence>* list = new List<Presence>();
        for (const std::u16string& xuid : xuids)
        {
            Presence p = Lookup(xuid);
            if (ApplyFilter(f, p))
                list->items.push_back(p);
        }
        return list;
    }

    std::vector<std::u16string> Strings(const char16_t* const* items, unsigned count)
    {
        std::vector<std::u16string> out;
        for (unsigned i = 0; items && i < count; i++)
            out.push_back(Copy(items[i]));
        return out;
    }

    Filter MakeFilter(const uint32_t* deviceTypes, unsigned numDeviceTypes, const uint32_t* titleIds, unsigned numTitleIds, int detail, bool onlineOnly, bool broadcastingOnly)
    {
        Filter f;
        if (deviceTypes)
            f.deviceTypes.assign(deviceTypes, deviceTypes + numDeviceTypes);
        if (titleIds)
            f.titleIds.assign(titleIds, titleIds + numTitleIds);
        f.detail = detail;
        f.onlineOnly = onlineOnly;
        f.broadcastingOnly = broadcastingOnly;
        return f;
    }

    // The members of a local user's social group.
    std::vector<std::u16string> GroupMembers(int userId, int group)
    {
        std::vector<std::u16string> out;
        for (const Record& r : FriendRecords(userId, group))
            out.push_back(ToU16(r.get("xuid")));
        return out;
    }

    void PostList(List<Presence>* list, ObjectCallback callback, void* userData)
    {
        Post([=] { callback(0, list, userData); });
    }

    // Calls every live subscription of the given kind for xuid (and title); each gets its own
    // event args, which managed code frees.
    void Notify(bool device, const std::u16string& xuid, uint32_t titleId, std::function<void*()> makeArgs)
    {
        std::lock_guard<std::recursive_mutex> lock(g_Mutex);
        std::vector<Subscription*> targets;
        for (Subscription* s : g_Subscriptions)
            if (s->device == device && s->xuid == xuid && (device || s->titleId == titleId) && s->state == SubSubscribed)
                targets.push_back(s);
        for (Subscription* s : targets)
            if (g_Subscriptions.count(s))
                s->callback(0, makeArgs(), s->userData);
    }

    // Sets the signed-in user's own presence: state, and (when given) our title's rich presence on
    // their console. A title that starts or stops being active tells its subscribers afterwards.
    void ChangeOwnPresence(const std::u16string& xuid, bool active, const PresenceData* data)
    {
        std::lock_guard<std::recursive_mutex> lock(g_Mutex);
        LoadPresence();
        uint32_t titleId = (uint32_t)First("title").unum("id");
        Presence& p = g_Presence[xuid];
        p.xuid = xuid;
        p.state = active ? StateOnline : StateAway;
        Title* own = nullptr;
        for (Device& d : p.devices)
            for (Title& t : d.titles)
                if (t.id == titleId)
                    own = &t;
        if (!own && data)
        {
            auto console = std::find_if(p.devices.begin(), p.devices.end(), [](const Device& d) { return d.type == DeviceXboxOne; });
            if (console == p.devices.end())
            {
                p.devices.push_back(Device{ DeviceXboxOne, {} });
                console = p.devices.end() - 1;
            }
            Title t{};
            t.id = titleId;
            t.name = ToU16(First("listing").get("name"));
            t.view = ViewFullScreen;
            console->titles.push_back(t);
            own = &console->titles.back();
        }
        if (!own)
            return;
        if (data)
        {
            own->presence = data->id;
            for (const Record& r : Records("richpresence"))
                if (ToU16(r.get("id")) == data->id)
                    own->presence = ToU16(r.get("text"));
        }
        own->modified = NowFileTime();
        int wasActive = own->active;
        own->active = active ? 1 : 0;
        if ((wasActive != 0) != active)
        {
            uint32_t state = active ? TitleStarted : TitleEnded;
            Post([=] { Notify(false, xuid, titleId, [=] { return (void*)new TitleChange{ xuid, titleId, state }; }); });
        }
    }

    Subscription* Subscribe(bool device, int localUserId, const char16_t* xuid, uint32_t titleId, ObjectCallback callback, void* userData)
    {
        if (!IsSignedIn(localUserId) || !xuid || !callback)
            return nullptr;
        std::lock_guard<std::recursive_mutex> lock(g_Mutex);
        Subscription* s = new Subscription{ device, xuid, u"", titleId, g_NextSubscriptionId++, SubPendingSubscribe, callback, userData };
        s->uri = u"https://presence.example/users/xuid(" + s->xuid + (device ? u")/devices" : u")/titles/" + ToU16(std::to_string(titleId)));
        g_Subscriptions.insert(s);
        Post([s] {
            std::lock_guard<std::recursive_mutex> lock(g_Mutex);
            if (g_Subscriptions.count(s))
                s->state = SubSubscribed;
        });
        return s;
    }

    void Unsubscribe(Subscription* s)
    {
        std::lock_guard<std::recursive_mutex> lock(g_Mutex);
        if (g_Subscriptions.erase(s))
            delete s;
    }

    char16_t Lower(char16_t c)
    {
        return c < 128 ? (char16_t)std::tolower((int)c) : c;
    }

    // Flags a string that holds a blocked word (any case); the earliest one found is the first
    // offending substring, as written in the string.
    VerifyResult Verify(const std::u16string& text)
    {
        std::u16string lower = text;
        std::transform(lower.begin(), lower.end(), lower.begin(), Lower);
        size_t best = std::u16string::npos, bestLength = 0;
        for (const Record& r : Records("blocklist"))
            for (const std::string& word : r.list("words"))
            {
                std::u16string w = ToU16(word);
                std::transform(w.begin(), w.end(), w.begin(), Lower);
                size_t at = lower.find(w);
                if (at != std::u16string::npos && at < best)
                {
                    best = at;
                    bestLength = w.size();
                }
            }
        if (best == std::u16string::npos)
            return VerifyResult{ VerifySuccess, u"", false };
        return VerifyResult{ VerifyOffensive, text.substr(best, bestLength), true };
    }
}

// ---- logging ----

EXPORT void LogCallbackException(const char16_t* message)
{
    std::fprintf(stderr, "ZenteVan callback exception: %s\n", FromU16(message).c_str());
}

// ---- PresenceService ----

EXPORT bool PresenceService_GetPresenceAsync(int userId, const char16_t* xboxUserId, ObjectCallback callback, void* userData)
{
    if (!IsSignedIn(userId) || !xboxUserId)
        return false;
    std::u16string xuid = xboxUserId;
    Post([=] {
        Presence* p;
        {
            std::lock_guard<std::recursive_mutex> lock(g_Mutex);
            LoadPresence();
            p = new Presence(Lookup(xuid));
        }
        callback(0, p, userData);
    });
    return true;
}

EXPORT bool PresenceService_SetPresenceAsync(int userId, bool isUserActiveInTitle, void* presenceData, ActionCallback callback, void* userData)
{
    std::vector<Record> users = Records("user");
    const Record* user = SignedInUser(users, userId);
    if (!user)
        return false;
    std::u16string xuid = ToU16(user->get("xuid"));
    bool hasData = presenceData != nullptr;
    PresenceData data = hasData ? *(PresenceData*)presenceData : PresenceData();
    Post([=] {
        ChangeOwnPresence(xuid, isUserActiveInTitle, hasData ? &data : nullptr);
        callback(0, AsyncCompleted, userData);
    });
    return true;
}

EXPORT bool PresenceService_SetPresenceUserActiveAsync(int userId, bool isUserActiveInTitle, ActionCallback callback, void* userData)
{
    return PresenceService_SetPresenceAsync(userId, isUserActiveInTitle, nullptr, callback, userData);
}

EXPORT bool PresenceService_GetPresenceForMultipleUsersAsync(int userId, const char16_t* const* xboxUserIds, unsigned numXboxUserIds, ObjectCallback callback, void* userData)
{
    if (!IsSignedIn(userId))
        return false;
    PostList(Query(Strings(xboxUserIds, numXboxUserIds), Filter()), callback, userData);
    return true;
}

EXPORT bool PresenceService_GetPresenceForMultipleUsersAsyncEx(int userId, const char16_t* const* xboxUserIds, unsigned numXboxUserIds, const uint32_t* deviceTypes, unsigned numDeviceTypes,
    const uint32_t* titleIds, unsigned numTitleIds, int detailLevel, bool onlineOnly, bool broadcastingOnly, ObjectCallback callback, void* userData)
{
    if (!IsSignedIn(userId))
        return false;
    Filter f = MakeFilter(deviceTypes, numDeviceTypes, titleIds, numTitleIds, detailLevel, onlineOnly, broadcastingOnly);
    PostList(Query(Strings(xboxUserIds, numXboxUserIds), f), callback, userData);
    return true;
}

EXPORT bool PresenceService_GetPresenceForSocialGroupAsync(int userId, int socialGroup, ObjectCallback callback, void* userData)
{
    if (!IsSignedIn(userId))
        return false;
    PostList(Query(GroupMembers(userId, socialGroup), Filter()), callback, userData);
    return true;
}

// The group is the owner's (a local user, by xuid); without an owner it is the calling user's.
EXPORT bool PresenceService_GetPresenceForSocialGroupAsyncEx(int userId, int socialGroup, const char16_t* ownerXboxUserId, const uint32_t* deviceTypes, unsigned numDeviceTypes,
    const uint32_t* titleIds, unsigned numTitleIds, int detailLevel, bool onlineOnly, bool broadcastingOnly, ObjectCallback callback, void* userData)
{
    if (!IsSignedIn(userId))
        return false;
    int owner = userId;
    if (ownerXboxUserId && *ownerXboxUserId)
    {
        owner = -1;
        for (const Record& r : Records("user"))
            if (ToU16(r.get("xuid")) == ownerXboxUserId)
                owner = (int)r.num("id", -1);
    }
    Filter f = MakeFilter(deviceTypes, numDeviceTypes, titleIds, numTitleIds, detailLevel, onlineOnly, broadcastingOnly);
    PostList(Query(GroupMembers(owner, socialGroup), f), callback, userData);
    return true;
}

EXPORT void* PresenceService_CreatePresenceData(const char16_t* serviceConfigurationId, const char16_t* presenceId, const char16_t* const* presenceTokenIds, unsigned numPresenceTokenIds)
{
    if (!serviceConfigurationId || !presenceId || !*presenceId)
        return nullptr;
    return new PresenceData{ serviceConfigurationId, presenceId, Strings(presenceTokenIds, numPresenceTokenIds) };
}

EXPORT void* PresenceService_SubscribeToDevicePresenceChangeInternal(int localUserId, const char16_t* xboxUserId, ObjectCallback callback, void* userData)
{
    return Subscribe(true, localUserId, xboxUserId, 0, callback, userData);
}

EXPORT void* PresenceService_SubscribeToTitlePresenceChangeInternal(int localUserId, const char16_t* xboxUserId, unsigned titleId, ObjectCallback callback, void* userData)
{
    return Subscribe(false, localUserId, xboxUserId, titleId, callback, userData);
}

// Test-only: xuid logs on to (or off) a device of the given type, as another console would
// report; the record changes and the device's subscribers are told later.
EXPORT void PresenceService_TestDevicePresenceChange(const char16_t* xboxUserId, unsigned deviceType, int isUserLoggedOnDevice)
{
    std::u16string xuid = xboxUserId;
    {
        std::lock_guard<std::recursive_mutex> lock(g_Mutex);
        LoadPresence();
        Presence& p = g_Presence[xuid];
        p.xuid = xuid;
        auto same = [=](const Device& d) { return d.type == deviceType; };
        p.devices.erase(std::remove_if(p.devices.begin(), p.devices.end(), same), p.devices.end());
        if (isUserLoggedOnDevice)
            p.devices.push_back(Device{ deviceType, {} });
        p.state = p.devices.empty() ? StateOffline : StateOnline;
    }
    Post([=] { Notify(true, xuid, 0, [=] { return (void*)new DeviceChange{ xuid, deviceType, isUserLoggedOnDevice ? 1 : 0 }; }); });
}

// ---- records ----

EXPORT void* PresenceRecord_PresenceDeviceRecords(Presence* self) { return new List<Device>{ self->devices }; }
EXPORT unsigned PresenceRecord_PresenceDeviceRecords_Length(List<Device>* self) { return (unsigned)self->items.size(); }
EXPORT void* PresenceRecord_PresenceDeviceRecords_GetAt(List<Device>* self, unsigned idx) { return new Device(self->items.at(idx)); }
EXPORT void PresenceRecord_PresenceDeviceRecords_Dispose(List<Device>* self) { delete self; }
EXPORT unsigned PresenceRecord_UserState(Presence* self) { return self->state; }
EXPORT const char16_t* PresenceRecord_XboxUserId(Presence* self) { return self->xuid.c_str(); }
EXPORT void PresenceRecord_Dispose(Presence* self) { delete self; }

EXPORT unsigned PresenceRecordList_Length(List<Presence>* self) { return (unsigned)self->items.size(); }
EXPORT void* PresenceRecordList_GetAt(List<Presence>* self, unsigned idx) { return new Presence(self->items.at(idx)); }
EXPORT void PresenceRecordList_Dispose(List<Presence>* self) { delete self; }

EXPORT unsigned PresenceDeviceRecord_DeviceType(Device* self) { return self->type; }
EXPORT void* PresenceDeviceRecord_PresenceTitleRecords(Device* self) { return new List<Title>{ self->titles }; }
EXPORT void PresenceDeviceRecord_Dispose(Device* self) { delete self; }

EXPORT unsigned PresenceTitleRecordsList_Length(List<Title>* self) { return (unsigned)self->items.size(); }
EXPORT void* PresenceTitleRecordsList_GetAt(List<Title>* self, unsigned idx) { return new Title(self->items.at(idx)); }
EXPORT void PresenceTitleRecordsList_Dispose(List<Title>* self) { delete self; }

EXPORT void* PresenceTitleRecord_BroadcastRecord(Title* self) { return self->hasBroadcast ? new Broadcast(self->broadcast) : nullptr; }
EXPORT int PresenceTitleRecord_IsTitleActive(Title* self) { return self->active; }
EXPORT const char16_t* PresenceTitleRecord_Presence(Title* self) { return self->presence.c_str(); }
EXPORT unsigned PresenceTitleRecord_TitleId(Title* self) { return self->id; }
EXPORT const char16_t* PresenceTitleRecord_TitleName(Title* self) { return self->name.c_str(); }
EXPORT unsigned PresenceTitleRecord_TitleViewState(Title* self) { return self->view; }
EXPORT uint64_t PresenceTitleRecord_LastModifiedDate(Title* self) { return self->modified; }
EXPORT void PresenceTitleRecord_Dispose(Title* self) { delete self; }

EXPORT const char16_t* PresenceBroadcastRecord_BroadcastId(Broadcast* self) { return self->id.c_str(); }
EXPORT const char16_t* PresenceBroadcastRecord_Provider(Broadcast* self) { return self->provider.c_str(); }
EXPORT const char16_t* PresenceBroadcastRecord_Session(Broadcast* self) { return self->session.c_str(); }
EXPORT uint64_t PresenceBroadcastRecord_StartTime(Broadcast* self) { return self->start; }
EXPORT unsigned PresenceBroadcastRecord_ViewerCount(Broadcast* self) { return self->viewers; }
EXPORT void PresenceBroadcastRecord_Dispose(Broadcast* self) { delete self; }

EXPORT const char16_t* PresenceData_PresenceId(PresenceData* self) { return self->id.c_str(); }
EXPORT const char16_t* PresenceData_ServiceConfigurationId(PresenceData* self) { return self->scid.c_str(); }
EXPORT void PresenceData_Dispose(PresenceData* self) { delete self; }

// ---- change events and subscriptions ----

EXPORT const char16_t* DevicePresenceChangeEventArgs_XboxUserId(DeviceChange* self) { return self->xuid.c_str(); }
EXPORT unsigned DevicePresenceChangeEventArgs_DeviceType(DeviceChange* self) { return self->type; }
EXPORT int DevicePresenceChangeEventArgs_IsUserLoggedOnDevice(DeviceChange* self) { return self->loggedOn; }
EXPORT void DevicePresenceChangeEventArgs_Dispose(DeviceChange* self) { delete self; }

EXPORT const char16_t* TitlePresenceChangeEventArgs_XboxUserId(TitleChange* self) { return self->xuid.c_str(); }
EXPORT unsigned TitlePresenceChangeEventArgs_TitleId(TitleChange* self) { return self->titleId; }
EXPORT unsigned TitlePresenceChangeEventArgs_TitleState(TitleChange* self) { return self->state; }
EXPORT void TitlePresenceChangeEventArgs_Dispose(TitleChange* self) { delete self; }

EXPORT int TitlePresenceChangeSubscription_State(Subscription* self) { std::lock_guard<std::recursive_mutex> lock(g_Mutex); return self->state; }
EXPORT const char16_t* TitlePresenceChangeSubscription_ResourceUri(Subscription* self) { return self->uri.c_str(); }
EXPORT unsigned TitlePresenceChangeSubscription_SubscriptionId(Subscription* self) { return self->id; }
EXPORT const char16_t* TitlePresenceChangeSubscription_XboxUserId(Subscription* self) { return self->xuid.c_str(); }
EXPORT unsigned TitlePresenceChangeSubscription_TitleId(Subscription* self) { return self->titleId; }
EXPORT void TitlePresenceChangeSubscription_Cleanup(Subscription* self) { Unsubscribe(self); }
EXPORT void TitlePresenceChangeSubscription_SetUserDataInternal(Subscription* self, void* userData) { std::lock_guard<std::recursive_mutex> lock(g_Mutex); self->userData = userData; }

EXPORT int DevicePresenceChangeSubscription_State(Subscription* self) { std::lock_guard<std::recursive_mutex> lock(g_Mutex); return self->state; }
EXPORT const char16_t* DevicePresenceChangeSubscription_ResourceUri(Subscription* self) { return self->uri.c_str(); }
EXPORT unsigned DevicePresenceChangeSubscription_SubscriptionId(Subscription* self) { return self->id; }
EXPORT const char16_t* DevicePresenceChangeSubscription_XboxUserId(Subscription* self) { return self->xuid.c_str(); }
EXPORT void DevicePresenceChangeSubscription_Cleanup(Subscription* self) { Unsubscribe(self); }
EXPORT void DevicePresenceChangeSubscription_SetUserDataInternal(Subscription* self, void* userData) { std::lock_guard<std::recursive_mutex> lock(g_Mutex); self->userData = userData; }

// ---- StringService ----

EXPORT bool StringService_VerifyStringAsync(int userId, const char16_t* toVerify, ObjectCallback callback, void* userData)
{
    if (!IsSignedIn(userId))
        return false;
    VerifyResult* result = new VerifyResult(Verify(Copy(toVerify)));
    Post([=] { callback(0, result, userData); });
    return true;
}

EXPORT bool StringService_VerifyStringsAsync(int userId, const char16_t* const* toVerify, unsigned numToVerify, ObjectCallback callback, void* userData)
{
    if (!IsSignedIn(userId))
        return false;
    List<VerifyResult>* results = new List<VerifyResult>();
    for (const std::u16string& s : Strings(toVerify, numToVerify))
        results->items.push_back(Verify(s));
    Post([=] { callback(0, results, userData); });
    return true;
}

EXPORT const char16_t* VerifyStringResult_FirstOffendingSubstring(VerifyResult* self) { return self->hasOffending ? self->offending.c_str() : nullptr; }
EXPORT unsigned VerifyStringResult_ResultCode(VerifyResult* self) { return self->code; }
EXPORT void VerifyStringResult_Dispose(VerifyResult* self) { delete self; }

EXPORT unsigned VerifyStringResultList_Length(List<VerifyResult>* self) { return (unsigned)self->items.size(); }
EXPORT void* VerifyStringResultList_GetAt(List<VerifyResult>* self, unsigned idx) { return new VerifyResult(self->items.at(idx)); }
EXPORT void VerifyStringResultList_Dispose(List<VerifyResult>* self) { delete self; }
