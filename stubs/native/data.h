// Shared part of the native stand-ins for the console platform (libConsoleUtils, libFriends,
// libUsers, libZenteVan). It reads the platform's data from the plain text file named by the
// environment variable CONSOLE_DATA, converts strings to and from UTF-16, and runs completions
// later on the stand-in's own worker thread, as the platform's services would.
#pragma once
#include <chrono>
#include <condition_variable>
#include <cstdint>
#include <cstdio>
#include <cstdlib>
#include <deque>
#include <fstream>
#include <functional>
#include <map>
#include <mutex>
#include <sstream>
#include <string>
#include <thread>
#include <vector>

#if defined(_WIN32)
#define EXPORT extern "C" __declspec(dllexport)
#else
#define EXPORT extern "C" __attribute__((visibility("default")))
#endif

// The platform's completions, as XboxOneCommon declares them: an action's result and AsyncStatus,
// or a call's result and the object it produced.
typedef void (*ActionCallback)(uint32_t result, uint32_t status, void* userData);
typedef void (*ObjectCallback)(uint32_t result, void* lresult, void* userData);
const uint32_t AsyncCompleted = 1;

// One line of the data file: a kind word, then key=value fields ("quoted" values may hold spaces).
struct Record
{
    std::string kind;
    std::map<std::string, std::string> fields;

    std::string get(const std::string& key, const std::string& def = "") const
    {
        auto it = fields.find(key);
        return it == fields.end() ? def : it->second;
    }
    long long num(const std::string& key, long long def = 0) const
    {
        auto it = fields.find(key);
        return it == fields.end() || it->second.empty() ? def : std::strtoll(it->second.c_str(), nullptr, 0);
    }
    unsigned long long unum(const std::string& key, unsigned long long def = 0) const
    {
        auto it = fields.find(key);
        return it == fields.end() || it->second.empty() ? def : std::strtoull(it->second.c_str(), nullptr, 0);
    }
    std::vector<std::string> list(const std::string& key) const
    {
        std::vector<std::string> out;
        std::stringstream ss(get(key));
        std::string item;
        while (std::getline(ss, item, ','))
            if (!item.empty())
                out.push_back(item);
        return out;
    }
};

// Reads every record of the file named by CONSOLE_DATA; a missing file gives no records.
inline std::vector<Record> LoadRecords()
{
    std::vector<Record> records;
    const char* path = std::getenv("CONSOLE_DATA");
    if (!path)
        return records;
    std::ifstream in(path);
    std::string line;
    while (std::getline(in, line))
    {
        size_t i = 0, n = line.size();
        auto skip = [&] { while (i < n && (line[i] == ' ' || line[i] == '\t' || line[i] == '\r')) i++; };
        skip();
        if (i >= n || line[i] == '#')
            continue;
        Record r;
        while (i < n && line[i] != ' ' && line[i] != '\t' && line[i] != '\r')
            r.kind += line[i++];
        for (skip(); i < n; skip())
        {
            std::string key, value;
            while (i < n && line[i] != '=' && line[i] != ' ' && line[i] != '\t')
                key += line[i++];
            if (i < n && line[i] == '=')
            {
                i++;
                if (i < n && line[i] == '"')
                {
                    for (i++; i < n && line[i] != '"'; i++)
                        value += line[i];
                    i++;
                }
                else
                    while (i < n && line[i] != ' ' && line[i] != '\t' && line[i] != '\r')
                        value += line[i++];
            }
            r.fields[key] = value;
        }
        records.push_back(r);
    }
    return records;
}

inline std::vector<Record> Records(const std::string& kind)
{
    std::vector<Record> out;
    for (const Record& r : LoadRecords())
        if (r.kind == kind)
            out.push_back(r);
    return out;
}

// The first record of the kind; an empty one when the data has none.
inline Record First(const std::string& kind)
{
    std::vector<Record> r = Records(kind);
    return r.empty() ? Record() : r[0];
}

// The signed-in user with this local id among users, or null; a call for anyone else does not start.
inline const Record* SignedInUser(const std::vector<Record>& users, int id)
{
    for (const Record& u : users)
        if (u.num("id", -1) == id && u.num("signedin") == 1)
            return &u;
    return nullptr;
}

inline bool IsSignedIn(int id)
{
    std::vector<Record> users = Records("user");
    return SignedInUser(users, id) != nullptr;
}

// The friend records of a local user's social group.
inline std::vector<Record> FriendRecords(int userId, int group)
{
    std::vector<Record> out;
    for (const Record& r : Records("friend"))
        if (r.num("user", -1) == userId && r.num("group", -1) == group)
            out.push_back(r);
    return out;
}

// FNV-1a, 64 bit, as hex: the stand-ins' digest for hashes, tokens and signatures.
inline std::string Digest(const std::string& s)
{
    uint64_t h = 1469598103934665603ull;
    for (unsigned char c : s)
    {
        h ^= c;
        h *= 1099511628211ull;
    }
    char buf[17];
    std::snprintf(buf, sizeof buf, "%016llx", (unsigned long long)h);
    return buf;
}

// UTF-8 to UTF-16 (char16_t: LPWStr is two bytes a unit on every platform .NET marshals to).
inline std::u16string ToU16(const std::string& s)
{
    std::u16string out;
    for (size_t i = 0; i < s.size();)
    {
        unsigned char c = s[i];
        unsigned cp;
        int len;
        if (c < 0x80) { cp = c; len = 1; }
        else if ((c >> 5) == 6) { cp = c & 0x1f; len = 2; }
        else if ((c >> 4) == 14) { cp = c & 0x0f; len = 3; }
        else { cp = c & 0x07; len = 4; }
        for (int k = 1; k < len && i + k < s.size(); k++)
            cp = (cp << 6) | (s[i + k] & 0x3f);
        i += len;
        if (cp >= 0x10000)
        {
            cp -= 0x10000;
            out += (char16_t)(0xD800 + (cp >> 10));
            out += (char16_t)(0xDC00 + (cp & 0x3ff));
        }
        else
            out += (char16_t)cp;
    }
    return out;
}

// A null string reads as empty.
inline std::u16string Copy(const char16_t* s)
{
    return s ? std::u16string(s) : std::u16string();
}

inline std::string FromU16(const char16_t* s)
{
    std::string out;
    if (!s)
        return out;
    for (; *s; s++)
    {
        unsigned cp = *s;
        if (cp >= 0xD800 && cp < 0xDC00 && s[1] >= 0xDC00 && s[1] < 0xE000)
        {
            cp = 0x10000 + ((cp - 0xD800) << 10) + (s[1] - 0xDC00);
            s++;
        }
        if (cp < 0x80) out += (char)cp;
        else if (cp < 0x800) { out += (char)(0xC0 | (cp >> 6)); out += (char)(0x80 | (cp & 0x3f)); }
        else if (cp < 0x10000) { out += (char)(0xE0 | (cp >> 12)); out += (char)(0x80 | ((cp >> 6) & 0x3f)); out += (char)(0x80 | (cp & 0x3f)); }
        else { out += (char)(0xF0 | (cp >> 18)); out += (char)(0x80 | ((cp >> 12) & 0x3f)); out += (char)(0x80 | ((cp >> 6) & 0x3f)); out += (char)(0x80 | (cp & 0x3f)); }
    }
    return out;
}

// Runs work on the stand-in's worker thread a little after the call that posted it has returned.
inline void Post(std::function<void()> work)
{
    // Never destroyed: the worker still waits on them when the process exits.
    static std::mutex& mutex = *new std::mutex;
    static std::condition_variable& wake = *new std::condition_variable;
    static auto& queue = *new std::deque<std::pair<std::chrono::steady_clock::time_point, std::function<void()>>>;
    static bool started = false;
    std::lock_guard<std::mutex> lock(mutex);
    queue.emplace_back(std::chrono::steady_clock::now() + std::chrono::milliseconds(20), std::move(work));
    if (!started)
    {
        started = true;
        std::thread([] {
            for (;;)
            {
                std::unique_lock<std::mutex> lk(mutex);
                wake.wait(lk, [] { return !queue.empty(); });
                auto due = queue.front().first;
                lk.unlock();
                std::this_thread::sleep_until(due);
                lk.lock();
                auto job = std::move(queue.front().second);
                queue.pop_front();
                lk.unlock();
                job();
            }
        }).detach();
    }
    wake.notify_one();
}
