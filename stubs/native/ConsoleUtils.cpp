// Stand-in for the console platform's ConsoleUtils library (libConsoleUtils): online state and
// bandwidth, the system dialogs, people picker and snapping, token and signature for HTTP requests,
// the title's identity, and the app store and billing service behind CurrentApp. It answers from the
// CONSOLE_DATA file (records user, title, network, listing, product). The store side answers unpaid:
// the license is not active and a trial, purchase requests are refused and receipts are empty; only
// a test's own call of StandIn_MarkPaid marks the app or a product paid.
#include "data.h"
#include <cstdint>
#include <cstdio>
#include <set>

typedef void (*OnlineStateCallback)(int32_t state);
typedef void (*BandwidthCallback)(uint32_t upBPS, uint32_t downBPS);
typedef void (*StringCallback)(uint32_t result, const char16_t* value, void* userData);
typedef void (*NoticeCallback)(void* userData);
typedef void (*SnapCallback)(uint32_t result, bool lresult, void* userData);

namespace
{
const uint32_t kOk = 0;
const uint32_t kNoSuchUser = 0x80070525;  // HRESULT of "the specified account does not exist"
const uint32_t kAccessDenied = 0x80070005; // a purchase the billing service refuses
const uint32_t kNotFound = 0x80070490;     // no listing in the data
const int kOnline = 2;

struct State
{
    bool loaded = false;
    std::vector<Record> users;
    Record title, network, listing;
    std::vector<std::string> products;
    int onlineOverride = -1;             // set only by StandIn_SetOnlineState
    bool appPaid = false;                // set only by StandIn_MarkPaid
    std::set<std::string> paidProducts;  // likewise
    OnlineStateCallback onlineChanged = nullptr;
    NoticeCallback licenseChanged = nullptr;
    void* licenseUserData = nullptr;
    std::u16string scid, sandbox, titleId, version, link;
};

std::mutex gMutex;
State gState;

// Caller holds gMutex.
State& Data()
{
    if (!gState.loaded)
    {
        gState.users = Records("user");
        gState.title = First("title");
        gState.network = First("network");
        gState.listing = First("listing");
        gState.products.clear();
        for (const Record& r : Records("product"))
            gState.products.push_back(r.get("id"));
        gState.loaded = true;
    }
    return gState;
}

int OnlineState()
{
    State& s = Data();
    return s.onlineOverride >= 0 ? s.onlineOverride : (int)s.network.num("online");
}

// A system dialog for a signed-in user opens and later closes with success; otherwise it does not start.
bool Dialog(int userId, ActionCallback callback, void* userData)
{
    {
        std::lock_guard<std::mutex> lock(gMutex);
        if (!SignedInUser(Data().users, userId))
            return false;
    }
    Post([=] { callback(kOk, AsyncCompleted, userData); });
    return true;
}

struct PeopleList
{
    std::vector<std::u16string> ids;
};

struct TokenAndSignature
{
    std::u16string token, signature;
};

struct Listing
{
    std::u16string name, price;
};

struct ProductLicense
{
    std::u16string id;
    bool active;
};

typedef std::vector<ProductLicense> ProductMap;

struct LicenseInfo
{
    std::u16string xuid;
    bool active, trial;
    ProductMap products;
};

struct MapIterator
{
    ProductMap entries;
    size_t index;
};

struct Guid
{
    uint32_t data1;
    uint16_t data2, data3;
    uint8_t data4[8];
};
}

EXPORT void LogCallbackException(const char16_t* message)
{
    std::fprintf(stderr, "ConsoleUtils callback exception: %s\n", FromU16(message).c_str());
}

// Re-reads the data file; forgets a test's online-state override and paid marks.
EXPORT int InitializePlugin(int creationFlags)
{
    std::lock_guard<std::mutex> lock(gMutex);
    gState.loaded = false;
    Data();
    gState.onlineOverride = -1;
    gState.appPaid = false;
    gState.paidProducts.clear();
    return 0;
}

EXPORT int UpdatePlugin()
{
    return 0;
}

EXPORT int GetConsoleOnlineState()
{
    std::lock_guard<std::mutex> lock(gMutex);
    return OnlineState();
}

EXPORT void RegisterOnlineStateChangedCallback(OnlineStateCallback callback)
{
    std::lock_guard<std::mutex> lock(gMutex);
    gState.onlineChanged = callback;
}

EXPORT void RemoveOnlineStateChangedCallback(OnlineStateCallback callback)
{
    std::lock_guard<std::mutex> lock(gMutex);
    if (gState.onlineChanged == callback)
        gState.onlineChanged = nullptr;
}

// Test-only: the network goes to the given state, and the registered callback hears of it.
EXPORT void StandIn_SetOnlineState(int state)
{
    std::lock_guard<std::mutex> lock(gMutex);
    Data();
    gState.onlineOverride = state;
    OnlineStateCallback callback = gState.onlineChanged;
    if (callback)
        Post([=] { callback(state); });
}

// A measurement needs the network: offline it does not start.
EXPORT bool RequestBandwidthMeasurement(BandwidthCallback callback)
{
    std::lock_guard<std::mutex> lock(gMutex);
    if (OnlineState() != kOnline)
        return false;
    uint32_t up = (uint32_t)Data().network.unum("up");
    uint32_t down = (uint32_t)Data().network.unum("down");
    Post([=] { callback(up, down); });
    return true;
}

// For a signed-in user the token names the user and the signature digests the request; for anyone
// else the request fails.
EXPORT bool GetTokenAndSignatureAsync(int userId, const char16_t* httpMethod, const char16_t* url, const char16_t* headers, const char16_t* body, ObjectCallback callback, void* userData)
{
    TokenAndSignature* result = nullptr;
    {
        std::lock_guard<std::mutex> lock(gMutex);
        if (const Record* user = SignedInUser(Data().users, userId))
        {
            std::string xuid = user->get("xuid");
            std::string token = "xuid=" + xuid + ";key=" + Digest(xuid + "|" + Data().title.get("scid"));
            std::string request = FromU16(httpMethod) + "\n" + FromU16(url) + "\n" + FromU16(headers) + "\n" + FromU16(body);
            result = new TokenAndSignature{ToU16(token), ToU16(Digest(token + "\n" + request))};
        }
    }
    Post([=] { callback(result ? kOk : kNoSuchUser, result, userData); });
    return true;
}

EXPORT const char16_t* GetTokenAndSignatureResult_Token(TokenAndSignature* self)
{
    return self->token.c_str();
}

EXPORT const char16_t* GetTokenAndSignatureResult_Signature(TokenAndSignature* self)
{
    return self->signature.c_str();
}

EXPORT void GetTokenAndSignatureResult_Dispose(TokenAndSignature* self)
{
    delete self;
}

EXPORT bool ShowMiniGuide(int userId, ActionCallback callback, void* userData) { return Dialog(userId, callback, userData); }
EXPORT bool ShowEpg(int userId, ActionCallback callback, void* userData) { return Dialog(userId, callback, userData); }
EXPORT bool ShowHelp(int userId, ActionCallback callback, void* userData) { return Dialog(userId, callback, userData); }
EXPORT bool LaunchKinectSetupUIAsync(uint32_t userId, ActionCallback callback, void* userData) { return Dialog((int)userId, callback, userData); }
EXPORT bool LaunchPartyUIAsync(uint32_t userId, ActionCallback callback, void* userData) { return Dialog((int)userId, callback, userData); }
EXPORT bool ShowComposeMessageUIAsync(uint32_t userId, const char16_t* text, const char16_t** recipients, int numRecipients, ActionCallback callback, void* userData) { return Dialog((int)userId, callback, userData); }
EXPORT bool ShowMiniGuideWithCommandUIAsync(int userId, int command, ActionCallback callback, void* userData) { return Dialog(userId, callback, userData); }
EXPORT bool ShowProfileCardUIAsync(int userId, const char16_t* targetXuid, ActionCallback callback, void* userData) { return Dialog(userId, callback, userData); }
EXPORT bool ShowSendInvitesUIAsync(int userId, ActionCallback callback, void* userData) { return Dialog(userId, callback, userData); }
EXPORT bool SnapDefaultBroadcastApp(int userId, ActionCallback callback, void* userData) { return Dialog(userId, callback, userData); }
EXPORT bool LaunchAchievementsUIAsync(uint32_t userId, uint32_t titleId, ActionCallback callback, void* userData) { return Dialog((int)userId, callback, userData); }
EXPORT bool LaunchRecentPlayersUIAsync(uint32_t userId, ActionCallback callback, void* userData) { return Dialog((int)userId, callback, userData); }

// The error dialog needs no user.
EXPORT bool ShowForError(const char16_t* appContext, uint32_t hResult, ActionCallback callback, void* userData)
{
    Post([=] { callback(kOk, AsyncCompleted, userData); });
    return true;
}

// The picker closes with the preselected ids, at most the maximum count.
EXPORT bool ShowPeoplePickerUIAsync(uint32_t userId, const char16_t* prompt, const char16_t** selectFrom, int numSelectFrom, const char16_t** preselected, int numPreselected, uint32_t minimumSelectionCount, uint32_t maximumSelectionCount, ObjectCallback callback, void* userData)
{
    {
        std::lock_guard<std::mutex> lock(gMutex);
        if (!SignedInUser(Data().users, (int)userId))
            return false;
    }
    PeopleList* list = new PeopleList();
    for (int i = 0; i < numPreselected && list->ids.size() < maximumSelectionCount; i++)
        list->ids.push_back(Copy(preselected[i]));
    Post([=] { callback(kOk, list, userData); });
    return true;
}

EXPORT const char16_t* PeopleList_GetAt(PeopleList* self, uint32_t idx)
{
    return idx < self->ids.size() ? self->ids[idx].c_str() : nullptr;
}

EXPORT uint32_t PeopleList_Length(PeopleList* self)
{
    return (uint32_t)self->ids.size();
}

EXPORT void PeopleList_Dispose(PeopleList* self)
{
    delete self;
}

EXPORT bool TrySnapOther(uint32_t userId, const char16_t* uri, SnapCallback callback, void* userData)
{
    {
        std::lock_guard<std::mutex> lock(gMutex);
        if (!SignedInUser(Data().users, (int)userId) || Copy(uri).empty())
            return false;
    }
    Post([=] { callback(kOk, true, userData); });
    return true;
}

EXPORT bool TrySnapSelf(SnapCallback callback, void* userData)
{
    Post([=] { callback(kOk, true, userData); });
    return true;
}

// No protocol activation ever arrives here, so registering has nothing to set up.
EXPORT void RegisterForProtocolActivation()
{
}

// The title identity strings live in the state until the next call replaces them.
EXPORT const char16_t* PrimaryServiceConfigId()
{
    std::lock_guard<std::mutex> lock(gMutex);
    gState.scid = ToU16(Data().title.get("scid"));
    return gState.scid.c_str();
}

EXPORT const char16_t* SandboxId()
{
    std::lock_guard<std::mutex> lock(gMutex);
    gState.sandbox = ToU16(Data().title.get("sandbox"));
    return gState.sandbox.c_str();
}

EXPORT const char16_t* TitleId()
{
    std::lock_guard<std::mutex> lock(gMutex);
    gState.titleId = ToU16(Data().title.get("id"));
    return gState.titleId.c_str();
}

EXPORT const char16_t* Version()
{
    std::lock_guard<std::mutex> lock(gMutex);
    gState.version = ToU16(Data().title.get("version"));
    return gState.version.c_str();
}

// ---- store and billing ----

EXPORT const char16_t* CurrentApp_LinkUri()
{
    std::lock_guard<std::mutex> lock(gMutex);
    std::string link = Data().listing.get("link");
    if (link.empty())
        return nullptr;
    gState.link = ToU16(link);
    return gState.link.c_str();
}

EXPORT Guid CurrentApp_AppId()
{
    std::lock_guard<std::mutex> lock(gMutex);
    Guid g = {};
    unsigned int d[11] = {};
    if (std::sscanf(Data().listing.get("app").c_str(), "%8x-%4x-%4x-%2x%2x-%2x%2x%2x%2x%2x%2x", &d[0], &d[1], &d[2], &d[3], &d[4], &d[5], &d[6], &d[7], &d[8], &d[9], &d[10]) == 11)
    {
        g.data1 = d[0];
        g.data2 = (uint16_t)d[1];
        g.data3 = (uint16_t)d[2];
        for (int i = 0; i < 8; i++)
            g.data4[i] = (uint8_t)d[3 + i];
    }
    return g;
}

// The app is active only once a test marked it paid; until then it is a trial.
EXPORT LicenseInfo* CurrentApp_LicenseInformation()
{
    std::lock_guard<std::mutex> lock(gMutex);
    State& s = Data();
    LicenseInfo* info = new LicenseInfo{std::u16string(), s.appPaid, !s.appPaid, ProductMap()};
    for (const Record& u : s.users)
        if (u.num("signedin") == 1)
        {
            info->xuid = ToU16(u.get("xuid"));
            break;
        }
    for (const std::string& id : s.products)
        info->products.push_back(ProductLicense{ToU16(id), s.paidProducts.count(id) > 0});
    return info;
}

EXPORT const char16_t* LicenseInformation_CurrentLicenseUserXuid(LicenseInfo* self) { return self->xuid.c_str(); }
EXPORT int LicenseInformation_IsActive(LicenseInfo* self) { return self->active ? 1 : 0; }
EXPORT int LicenseInformation_IsTrial(LicenseInfo* self) { return self->trial ? 1 : 0; }
EXPORT uint64_t LicenseInformation_ExpirationDate(LicenseInfo* self) { return 0; }
EXPORT void LicenseInformation_Dispose(LicenseInfo* self) { delete self; }

EXPORT ProductMap* LicenseInformation_ProductLicenses(LicenseInfo* self) { return new ProductMap(self->products); }
EXPORT uint32_t LicenseInformation_ProductLicenses_Length(ProductMap* self) { return (uint32_t)self->size(); }
EXPORT void LicenseInformation_ProductLicenses_Dispose(ProductMap* self) { delete self; }

EXPORT ProductLicense* LicenseInformation_ProductLicenses_Lookup(ProductMap* self, const char16_t* key)
{
    for (const ProductLicense& p : *self)
        if (p.id == Copy(key))
            return new ProductLicense(p);
    return nullptr;
}

EXPORT bool LicenseInformation_ProductLicenses_HasKey(ProductMap* self, const char16_t* key)
{
    for (const ProductLicense& p : *self)
        if (p.id == Copy(key))
            return true;
    return false;
}

EXPORT MapIterator* LicenseInformation_ProductLicenses_First(ProductMap* self) { return new MapIterator{*self, 0}; }
EXPORT void LicenseInformation_ProductLicenses_Iterator_Dispose(MapIterator* self) { delete self; }
EXPORT bool LicenseInformation_ProductLicenses_Iterator_HasCurrent(MapIterator* self) { return self->index < self->entries.size(); }

EXPORT bool LicenseInformation_ProductLicenses_Iterator_MoveNext(MapIterator* self)
{
    if (self->index < self->entries.size())
        self->index++;
    return self->index < self->entries.size();
}

// A key-value pair is the product's license; its key is the product id.
EXPORT ProductLicense* LicenseInformation_ProductLicenses_Iterator_Current(MapIterator* self)
{
    return self->index < self->entries.size() ? new ProductLicense(self->entries[self->index]) : nullptr;
}

EXPORT void LicenseInformation_ProductLicenses_KeyValuePair_Dispose(ProductLicense* self) { delete self; }
EXPORT const char16_t* LicenseInformation_ProductLicenses_KeyValuePair_Key(ProductLicense* self) { return self->id.c_str(); }
EXPORT ProductLicense* LicenseInformation_ProductLicenses_KeyValuePair_Value(ProductLicense* self) { return new ProductLicense(*self); }

EXPORT int ProductLicense_IsActive(ProductLicense* self) { return self->active ? 1 : 0; }
EXPORT void ProductLicense_Dispose(ProductLicense* self) { delete self; }

EXPORT bool CurrentApp_LoadListingInformationAsync(ObjectCallback callback, void* userData)
{
    Listing* listing = nullptr;
    {
        std::lock_guard<std::mutex> lock(gMutex);
        const Record& r = Data().listing;
        if (!r.kind.empty())
            listing = new Listing{ToU16(r.get("name")), ToU16(r.get("price"))};
    }
    Post([=] { callback(listing ? kOk : kNotFound, listing, userData); });
    return true;
}

EXPORT const char16_t* ListingInformation_Name(Listing* self) { return self->name.c_str(); }
EXPORT const char16_t* ListingInformation_FormattedPrice(Listing* self) { return self->price.c_str(); }
EXPORT void ListingInformation_Dispose(Listing* self) { delete self; }

// Nothing was bought through this store, so every receipt is empty.
EXPORT bool CurrentApp_GetAppReceiptAsync(StringCallback callback, void* userData)
{
    Post([=] { callback(kOk, u"", userData); });
    return true;
}

EXPORT bool CurrentApp_GetProductReceiptAsync(const char16_t* productId, StringCallback callback, void* userData)
{
    Post([=] { callback(kOk, u"", userData); });
    return true;
}

// The billing service refuses every purchase request.
EXPORT bool CurrentApp_RequestAppPurchaseAsync(bool includeReceipt, StringCallback callback, void* userData)
{
    Post([=] { callback(kAccessDenied, nullptr, userData); });
    return true;
}

EXPORT bool CurrentApp_RequestProductPurchaseAsync(const char16_t* productId, bool includeReceipt, StringCallback callback, void* userData)
{
    Post([=] { callback(kAccessDenied, nullptr, userData); });
    return true;
}

EXPORT void CurrentApp_RegisterForLicenseChanged(NoticeCallback callback, void* userData)
{
    std::lock_guard<std::mutex> lock(gMutex);
    gState.licenseChanged = callback;
    gState.licenseUserData = userData;
}

EXPORT void CurrentApp_UnRegisterForLicenseChanged()
{
    std::lock_guard<std::mutex> lock(gMutex);
    gState.licenseChanged = nullptr;
    gState.licenseUserData = nullptr;
}

// Test-only: marks the app (productId null) or one product paid and reports the license change.
EXPORT void StandIn_MarkPaid(const char16_t* productId)
{
    std::lock_guard<std::mutex> lock(gMutex);
    Data();
    if (productId)
        gState.paidProducts.insert(FromU16(productId));
    else
        gState.appPaid = true;
    NoticeCallback callback = gState.licenseChanged;
    void* userData = gState.licenseUserData;
    if (callback)
        Post([=] { callback(userData); });
}
