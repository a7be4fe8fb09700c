// Stand-in for the console platform's native friends library (libFriends): the social service's
// friends lists per social group, the profile-card and send-invites dialogs, and the paged
// social-relationship queries. It answers from the data file named by CONSOLE_DATA (see data.h):
//   user         the local users; a call for a user who is missing or not signed in does not start
//   friend       user=<local id> group=<social group> gamertag xuid gamerscore appname apppic gamename gamepic
//   relationship user=<local id> xuid favorite=0|1 following=0|1 networks=<names>
#include "data.h"
#include <cstdio>

namespace
{
    typedef void (*FriendsListCallback)(int userId, int type);

    const int FilterFavorite = 1;

    // Layout of the managed _FriendProfile: seven UTF-16 string pointers, then the owner's id.
    struct FriendProfile
    {
        const char16_t* ApplicationDisplayName;
        const char16_t* ApplicationDisplayPictureResizeUri;
        const char16_t* GameDisplayName;
        const char16_t* GameDisplayPictureResizeUri;
        const char16_t* Gamertag;
        const char16_t* XboxUserId;
        const char16_t* Gamerscore;
        int OwnerUserId;
    };

    struct Friend
    {
        std::u16string appName, appPicture, gameName, gamePicture, gamertag, xuid, gamerscore;
    };

    struct Relationship
    {
        std::u16string xuid;
        int favorite;
        int following;
        std::vector<std::u16string> networks;
    };

    typedef std::vector<Relationship> RelationshipList;
    typedef std::vector<std::u16string> NetworkList;

    // One page of a query: every match of the query, and the page's start and size within them.
    struct RelationshipResult
    {
        RelationshipList matches;
        size_t start;
        size_t count;
    };

    std::mutex g_Mutex;
    // Friends lists refreshed so far, by (user, social group).
    std::map<std::pair<int, int>, std::vector<Friend>> g_Lists;
    int g_LoggedExceptions = 0;

    RelationshipList LoadRelationships(int userId, int filter)
    {
        RelationshipList out;
        for (const Record& r : Records("relationship"))
        {
            if (r.num("user", -1) != userId || (filter == FilterFavorite && r.num("favorite") == 0))
                continue;
            Relationship rel;
            rel.xuid = ToU16(r.get("xuid"));
            rel.favorite = r.num("favorite") != 0 ? 1 : 0;
            rel.following = r.num("following") != 0 ? 1 : 0;
            for (const std::string& n : r.list("networks"))
                rel.networks.push_back(ToU16(n));
            out.push_back(rel);
        }
        return out;
    }

    // A page from start of at most max items (0: all the rest).
    RelationshipResult* MakePage(const RelationshipList& matches, size_t start, size_t max)
    {
        RelationshipResult* page = new RelationshipResult();
        page->matches = matches;
        page->start = start < matches.size() ? start : matches.size();
        page->count = matches.size() - page->start;
        if (max != 0 && page->count > max)
            page->count = max;
        return page;
    }

    bool StartQuery(int userId, const RelationshipList& matches, size_t start, size_t max, ObjectCallback callback, void* userData)
    {
        if (!IsSignedIn(userId))
            return false;
        RelationshipResult* page = MakePage(matches, start, max);
        Post([=] { callback(0, page, userData); });
        return true;
    }
}

EXPORT int InitializePlugin(int creationFlags)
{
    std::lock_guard<std::mutex> lock(g_Mutex);
    g_Lists.clear();
    return 0;
}

EXPORT int UpdatePlugin()
{
    return 0;
}

EXPORT void LogCallbackException(const char16_t* message)
{
    {
        std::lock_guard<std::mutex> lock(g_Mutex);
        g_LoggedExceptions++;
    }
    std::fprintf(stderr, "Friends: callback exception: %s\n", FromU16(message).c_str());
}

// Test-only: how many callback exceptions managed code has logged so far.
EXPORT int LoggedCallbackExceptionCount()
{
    std::lock_guard<std::mutex> lock(g_Mutex);
    return g_LoggedExceptions;
}

// --- friends lists ---

EXPORT int GetNumFriendsForUser(int userId, int type)
{
    std::lock_guard<std::mutex> lock(g_Mutex);
    auto it = g_Lists.find(std::make_pair(userId, type));
    return it == g_Lists.end() ? 0 : (int)it->second.size();
}

EXPORT bool IsFriendsListForUserCached(int userId, int type)
{
    std::lock_guard<std::mutex> lock(g_Mutex);
    return g_Lists.count(std::make_pair(userId, type)) != 0;
}

// The strings stay valid until the next refresh of the same list.
EXPORT void GetFriendsListForUser(int userId, int type, int idx, FriendProfile* profile)
{
    std::lock_guard<std::mutex> lock(g_Mutex);
    *profile = FriendProfile();
    profile->OwnerUserId = userId;
    auto it = g_Lists.find(std::make_pair(userId, type));
    if (it == g_Lists.end() || idx < 0 || idx >= (int)it->second.size())
        return;
    const Friend& f = it->second[idx];
    profile->ApplicationDisplayName = f.appName.c_str();
    profile->ApplicationDisplayPictureResizeUri = f.appPicture.c_str();
    profile->GameDisplayName = f.gameName.c_str();
    profile->GameDisplayPictureResizeUri = f.gamePicture.c_str();
    profile->Gamertag = f.gamertag.c_str();
    profile->XboxUserId = f.xuid.c_str();
    profile->Gamerscore = f.gamerscore.c_str();
}

// Reads the user's list for the group from the data file later, caches it and reports (user, type).
EXPORT bool RefreshFriendsListForUser(int userId, int type, FriendsListCallback callback)
{
    if (!IsSignedIn(userId))
        return false;
    Post([=] {
        std::vector<Friend> list;
        for (const Record& r : FriendRecords(userId, type))
        {
            Friend f;
            f.appName = ToU16(r.get("appname"));
            f.appPicture = ToU16(r.get("apppic"));
            f.gameName = ToU16(r.get("gamename"));
            f.gamePicture = ToU16(r.get("gamepic"));
            f.gamertag = ToU16(r.get("gamertag"));
            f.xuid = ToU16(r.get("xuid"));
            f.gamerscore = ToU16(r.get("gamerscore"));
            list.push_back(f);
        }
        {
            std::lock_guard<std::mutex> lock(g_Mutex);
            g_Lists[std::make_pair(userId, type)] = list;
        }
        callback(userId, type);
    });
    return true;
}

// --- dialogs: they open for a signed-in user and close with success ---

EXPORT bool ShowProfileCardForUser(int userId, const char16_t* xuid, ActionCallback callback, void* userData)
{
    if (!IsSignedIn(userId) || FromU16(xuid).empty())
        return false;
    Post([=] { callback(0, AsyncCompleted, userData); });
    return true;
}

EXPORT bool ShowSendInvitesForUser(int userId, ActionCallback callback, void* userData)
{
    if (!IsSignedIn(userId))
        return false;
    Post([=] { callback(0, AsyncCompleted, userData); });
    return true;
}

// --- social-relationship queries ---

EXPORT bool SocialRelationships_GetSocialRelationshipsFilteredRangeAsync(int userId, int filter, unsigned startIndex, unsigned maxItems, ObjectCallback callback, void* userData)
{
    return StartQuery(userId, LoadRelationships(userId, filter), startIndex, maxItems, callback, userData);
}

EXPORT bool SocialRelationships_GetSocialRelationshipsFilteredAsync(int userId, int filter, ObjectCallback callback, void* userData)
{
    return StartQuery(userId, LoadRelationships(userId, filter), 0, 0, callback, userData);
}

EXPORT bool SocialRelationships_GetSocialRelationshipsAsync(int userId, ObjectCallback callback, void* userData)
{
    return StartQuery(userId, LoadRelationships(userId, 0), 0, 0, callback, userData);
}

EXPORT bool SocialRelationships_GetSocialRelationshipsByXUIDAsync(int userId, const char16_t* xuid, ObjectCallback callback, void* userData)
{
    RelationshipList matches;
    std::u16string wanted = Copy(xuid);
    for (const Relationship& rel : LoadRelationships(userId, 0))
        if (rel.xuid == wanted)
            matches.push_back(rel);
    return StartQuery(userId, matches, 0, 0, callback, userData);
}

// --- XboxSocialRelationshipResult ---

EXPORT void* XboxSocialRelationshipResult_Items(RelationshipResult* self)
{
    auto first = self->matches.begin() + self->start;
    return new RelationshipList(first, first + self->count);
}

EXPORT unsigned XboxSocialRelationshipResult_Items_Length(RelationshipList* self)
{
    return (unsigned)self->size();
}

EXPORT void* XboxSocialRelationshipResult_Items_GetAt(RelationshipList* self, unsigned idx)
{
    return idx < self->size() ? new Relationship((*self)[idx]) : nullptr;
}

EXPORT void XboxSocialRelationshipResult_Items_Dispose(RelationshipList* self)
{
    delete self;
}

EXPORT unsigned XboxSocialRelationshipResult_TotalCount(RelationshipResult* self)
{
    return (unsigned)self->matches.size();
}

EXPORT int XboxSocialRelationshipResult_HasNext(RelationshipResult* self)
{
    return self->start + self->count < self->matches.size() ? 1 : 0;
}

EXPORT void XboxSocialRelationshipResult_Dispose(RelationshipResult* self)
{
    delete self;
}

// The page after this one, of at most maxItems; does not start when this is the last page.
EXPORT bool XboxSocialRelationshipResult_GetNextAsync(RelationshipResult* self, unsigned maxItems, ObjectCallback callback, void* userData)
{
    if (self->start + self->count >= self->matches.size())
        return false;
    RelationshipResult* page = MakePage(self->matches, self->start + self->count, maxItems);
    Post([=] { callback(0, page, userData); });
    return true;
}

// --- XboxSocialRelationship ---

EXPORT const char16_t* XboxSocialRelationship_XboxUserId(Relationship* self)
{
    return self->xuid.c_str();
}

EXPORT int XboxSocialRelationship_IsFavorite(Relationship* self)
{
    return self->favorite;
}

EXPORT int XboxSocialRelationship_IsFollowingCaller(Relationship* self)
{
    return self->following;
}

EXPORT void* XboxSocialRelationship_SocialNetworks(Relationship* self)
{
    return new NetworkList(self->networks);
}

EXPORT unsigned XboxSocialRelationship_SocialNetworks_Length(NetworkList* self)
{
    return (unsigned)self->size();
}

EXPORT const char16_t* XboxSocialRelationship_SocialNetworks_GetAt(NetworkList* self, unsigned idx)
{
    return idx < self->size() ? (*self)[idx].c_str() : nullptr;
}

EXPORT void XboxSocialRelationship_SocialNetworks_Dispose(NetworkList* self)
{
    delete self;
}

EXPORT void XboxSocialRelationship_Dispose(Relationship* self)
{
    delete self;
}
