/* Stand-in for the host program's native bridge libraries (FeaturesBridge.dll and RealmMgmt.DLL):
 * a plain in-memory host. It keeps the company record, the file's preferences, what was imported,
 * the last command, browser call and tracking message of each kind; what only the host knows
 * (flavor, edition, admin user, realm, addendum files, entitlements...) comes from its settings file:
 * $SETUP_HOST_SETTINGS, else host.ini beside this library. Strings returned by value are malloc'd
 * (CoTaskMemAlloc'd on Windows, where the runtime frees them with CoTaskMemFree). */
#define _GNU_SOURCE
#include <ctype.h>
#include <pthread.h>
#include <stdbool.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#ifdef _WIN32
/* On Windows the runtime frees returned strings with CoTaskMemFree: all memory comes from that heap. */
#include <windows.h>
#undef GetPrivateProfileString
#undef WritePrivateProfileString
#define malloc(n) CoTaskMemAlloc(n)
#define realloc(p, n) CoTaskMemRealloc(p, n)
#define free(p) CoTaskMemFree(p)
/* The DllImports that name no calling convention expect stdcall on 32-bit Windows; RealmMgmt's Cdecl ones get CEXPORT. */
#define EXPORT __declspec(dllexport) __stdcall
#define CEXPORT __declspec(dllexport) __cdecl
#else
#include <dlfcn.h>
#define EXPORT __attribute__((visibility("default")))
#define CEXPORT EXPORT
#endif
#define PREF_MAX 500

/* ---- in-memory state: one key/value list ("pref:NAME", "track:KIND", "last:command"...) ---- */
typedef struct kv { char *key, *val; struct kv *next; } kv;
static kv *state;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static char *sdup(const char *s) { s = s ? s : ""; return strcpy(malloc(strlen(s) + 1), s); }

static void put(const char *key, const char *val)
{
	pthread_mutex_lock(&lock);
	kv *e = state;
	while (e && strcmp(e->key, key)) e = e->next;
	if (!e) { e = malloc(sizeof *e); e->val = NULL; e->key = sdup(key); e->next = state; state = e; }
	free(e->val);
	e->val = sdup(val);
	pthread_mutex_unlock(&lock);
}

static void put2(const char *prefix, const char *name, const char *val)
{
	char key[512];
	snprintf(key, sizeof key, "%s%s", prefix, name ? name : "");
	put(key, val);
}

/* malloc'd copy of the stored value, NULL when unset */
static char *get(const char *key)
{
	char *r = NULL;
	pthread_mutex_lock(&lock);
	for (kv *e = state; e; e = e->next)
		if (!strcmp(e->key, key)) { r = sdup(e->val); break; }
	pthread_mutex_unlock(&lock);
	return r;
}

/* ---- ini files ---- */
static char *trim(char *s)
{
	while (isspace((unsigned char)*s)) s++;
	char *e = s + strlen(s);
	while (e > s && isspace((unsigned char)e[-1])) *--e = 0;
	return s;
}

/* malloc'd value of [section] key in file, NULL when absent */
static char *ini_read(const char *file, const char *section, const char *key)
{
	FILE *f = file ? fopen(file, "r") : NULL;
	if (!f) return NULL;
	char line[8192], *r = NULL;
	bool in = false;
	while (!r && fgets(line, sizeof line, f)) {
		char *t = trim(line), *eq;
		if (*t == '[') { char *c = strchr(t, ']'); if (c) *c = 0; in = !strcasecmp(trim(t + 1), section); }
		else if (in && *t != ';' && (eq = strchr(t, '='))) {
			*eq = 0;
			if (!strcasecmp(trim(t), key)) r = sdup(trim(eq + 1));
		}
	}
	fclose(f);
	return r;
}

/* Sets (value != NULL) or removes [section] key in file, keeping the other lines. */
static int ini_write(const char *file, const char *section, const char *key, const char *value)
{
	if (!file || !section || !key) return 0;
	size_t n = 0, cap = 4096;
	char *out = malloc(cap), line[8192];
	bool in = false, done = !value, found = false;
	FILE *f = fopen(file, "r");
#define EMIT(...) do { int k = snprintf(NULL, 0, __VA_ARGS__); while (n + k + 1 > cap) out = realloc(out, cap *= 2); n += sprintf(out + n, __VA_ARGS__); } while (0)
	while (f && fgets(line, sizeof line, f)) {
		char copy[8192], *t, *eq;
		strcpy(copy, line);
		t = trim(copy);
		if (*t == '[') {
			if (in && !done) { EMIT("%s=%s\n", key, value); done = true; }
			char *c = strchr(t, ']'); if (c) *c = 0;
			in = !strcasecmp(trim(t + 1), section);
			found |= in;
		} else if (in && (eq = strchr(t, '='))) {
			*eq = 0;
			if (!strcasecmp(trim(t), key)) {
				if (!done) EMIT("%s=%s\n", key, value);
				done = true;
				continue;
			}
		}
		EMIT("%s%s", line, line[0] && line[strlen(line) - 1] != '\n' ? "\n" : "");
	}
	if (f) fclose(f);
	if (!done) { if (!found) EMIT("[%s]\n", section); EMIT("%s=%s\n", key, value); }
	f = fopen(file, "w");
	int ok = f && fwrite(out, 1, n, f) == n;
	if (f) ok &= fclose(f) == 0;
	free(out);
	return ok;
}

/* ---- settings: what only the host knows ---- */
static char *settings_path(void)
{
	const char *env = getenv("SETUP_HOST_SETTINGS");
	if (env && *env) return sdup(env);
#ifdef _WIN32
	char name[MAX_PATH] = "./x";
	HMODULE self;
	if (GetModuleHandleExA(GET_MODULE_HANDLE_EX_FLAG_FROM_ADDRESS | GET_MODULE_HANDLE_EX_FLAG_UNCHANGED_REFCOUNT, (LPCSTR)settings_path, &self))
		GetModuleFileNameA(self, name, sizeof name);
	char *p = sdup(name), *slash = strrchr(p, '\\');
#else
	Dl_info info;
	char *p = dladdr((void *)settings_path, &info) && info.dli_fname ? sdup(info.dli_fname) : sdup("./x");
	char *slash = strrchr(p, '/');
#endif
	*(slash ? slash + 1 : p) = 0;
	char *r = malloc(strlen(p) + 9);
	sprintf(r, "%shost.ini", p);
	free(p);
	return r;
}

/* Directory of the settings file, with its trailing '/' or '\\' */
static char *settings_dir(void)
{
	char *p = settings_path(), *slash = NULL;
	for (char *q = p; *q; q++) if (*q == '/' || *q == '\\') slash = q;
	if (slash) slash[1] = 0; else strcpy(p, "./");
	return p;
}

/* [Host] name from the settings file; a value set by HostSet wins. "" when unset. */
static char *setting_in(const char *section, const char *name)
{
	char key[512];
	snprintf(key, sizeof key, "set:%s", name);
	char *v = get(key);
	if (!v) { char *p = settings_path(); v = ini_read(p, section, name); free(p); }
	return v ? v : sdup("");
}
static char *setting(const char *name) { return setting_in("Host", name); }

static bool flag(const char *name)
{
	char *v = setting(name);
	bool r = !strcmp(v, "1") || !strcasecmp(v, "true");
	free(v);
	return r;
}

static int number(const char *name) { char *v = setting(name); int r = atoi(v); free(v); return r; }

/* A path setting: as given when absolute, else relative to the settings file's directory. */
static char *path_setting(const char *section, const char *name)
{
	char *v = setting_in(section, name), *dir = settings_dir();
	char *r = malloc(strlen(dir) + strlen(v) + 1);
	bool absolute = v[0] == '/' || v[0] == '\\' || (isalpha((unsigned char)v[0]) && v[1] == ':');
	sprintf(r, "%s%s", absolute ? "" : dir, v);
	free(v); free(dir);
	return r;
}

/* Test and example access to the stand-in: set a setting, read back what the host recorded. */
EXPORT void HostSet(const char *name, const char *value) { put2("set:", name, value); }
EXPORT char *HostGet(const char *key) { return get(key); }

static void track(const char *kind, const char *msg) { put2("track:", kind, msg); }
static void last(const char *what, const char *value) { put2("last:", what, value); }

/* ---- XML: the few fields the host reads ---- */
/* Whether xml is one element named root* (after a byte-order mark, declaration or comments), closed at its end. */
static bool xml_root_is(const char *xml, const char *root)
{
	if (!xml) return false;
	const char *p = xml;
	while ((p = strchr(p, '<')) && (p[1] == '?' || p[1] == '!')) p++;
	if (!p || strncmp(p + 1, root, strlen(root))) return false;
	size_t len = strcspn(p + 1, " \t\r\n/>");
	char close[256];
	snprintf(close, sizeof close, "</%.*s>", (int)len, p + 1);
	const char *end = xml + strlen(xml);
	while (end > p && isspace((unsigned char)end[-1])) end--;
	size_t cl = strlen(close);
	const char *gt = strchr(p, '>');
	return (end - p >= (long)cl && !strncmp(end - cl, close, cl)) || (gt && gt + 1 == end && gt[-1] == '/');
}

/* malloc'd unescaped text of the first <tag>...</tag>, "" when absent or empty */
static char *xml_field(const char *xml, const char *tag)
{
	char open[128], close[128];
	snprintf(open, sizeof open, "<%s>", tag);
	snprintf(close, sizeof close, "</%s>", tag);
	const char *s = xml ? strstr(xml, open) : NULL, *e;
	if (!s || !(e = strstr(s += strlen(open), close))) return sdup("");
	char *r = malloc(e - s + 1), *o = r;
	static const char *ent[][2] = { {"&amp;", "&"}, {"&lt;", "<"}, {"&gt;", ">"}, {"&quot;", "\""}, {"&apos;", "'"} };
	while (s < e) {
		int i = 0;
		while (i < 5 && strncmp(s, ent[i][0], strlen(ent[i][0]))) i++;
		if (i < 5) { *o++ = ent[i][1][0]; s += strlen(ent[i][0]); } else *o++ = *s++;
	}
	*o = 0;
	return r;
}

/* ---- the company record ---- */
static char *company_xml(void) { char *x = get("company:xml"); return x ? x : setting("BusinessInfo"); }
static char *company_field(const char *tag) { char *x = company_xml(), *v = xml_field(x, tag); free(x); return v; }

/* Keeps the business info; the file's preferences get the fields the update screen reads back. */
static bool store_company(const char *xml)
{
	if (!xml_root_is(xml, "BusinessContact")) return false;
	put("company:xml", xml);
	static const char *prefs[][2] = { {"STARTERINDUSTRYID", "IndustryListID"}, {"ADMINEMAILID", "AdminEmailID"},
		{"LEGALADDR1", "Address1"}, {"LEGALADDR2", "Address2"} };
	for (int i = 0; i < 4; i++) {
		char *v = xml_field(xml, prefs[i][1]);
		if (*v) put2("pref:", prefs[i][0], v);
		free(v);
	}
	return true;
}

EXPORT int CreateCompany(const char *companyName, const char *xml, const int *deselectedCOA, int len, void *hParent)
{
	(void)deselectedCOA; (void)hParent;
	if (!companyName || !*companyName || !store_company(xml)) return 0;
	char *path = malloc(strlen(companyName) + 5), n[16];
	sprintf(path, "%s.qbw", companyName);
	put("company:path", path);
	free(path);
	snprintf(n, sizeof n, "%d", len);
	put("company:deselectedAccounts", n);
	return 1;
}

EXPORT int SaveCompanyInfo(const char *xml) { return store_company(xml) ? 1 : 0; }
EXPORT char *GetCompanyName(void) { return company_field("BusinessName"); }
EXPORT char *GetCompanyFilePath(void) { char *p = get("company:path"); return p ? p : setting("CompanyFile"); }
EXPORT char *GetEIN(void) { return company_field("TaxId"); }
EXPORT char *GetLegalState(void) { return company_field("StateName"); }
EXPORT char *GetLegalCity(void) { return company_field("City"); }
EXPORT char *GetLegalZip(void) { return company_field("Zip"); }
EXPORT char *GetLegalAddress(void) { return company_field("Address1"); }
EXPORT char *GetPhoneNumber(void) { return company_field("Phone"); }
EXPORT char *GetIndustryName(void) { return company_field("IndustryName"); }
EXPORT char *GetCompanyType(void) { return company_field("TaxTypeForPaaf"); }
EXPORT void SetCompanyState(const char *state) { put("company:state", state); }

/* ---- preferences of the company file ---- */
EXPORT void WritePreferencesToDB(const char *key, const char *value, int flag) { (void)flag; put2("pref:", key, value); }

EXPORT void ReadPreferencesFromDB(const char *key, char *retVal, int flag)
{
	(void)flag;
	char k[512];
	snprintf(k, sizeof k, "pref:%s", key ? key : "");
	char *v = get(k);
	snprintf(retVal, PREF_MAX, "%s", v ? v : "");
	free(v);
}

EXPORT bool SetCFPreferenceValues(const char *name, const char *value)
{
	if (!name || !*name) return false;
	put2("pref:", name, value);
	return true;
}

EXPORT char *GetCFPreferenceValues(const char *name) { char k[512]; snprintf(k, sizeof k, "pref:%s", name ? name : ""); char *v = get(k); return v ? v : sdup(""); }

/* ---- facts and e-mail ids ---- */
EXPORT void UpdateFactsForTracking(int field, const char *value) { char k[32]; snprintf(k, sizeof k, "fact:%d", field); put(k, value); }
EXPORT void UpdateCFFactToEmpty(const char *name) { put2("fact:", name, ""); }
EXPORT void clearOIILastLoggedInDate(void) { put("fact:OII_LASTLOGGEDINDATE", ""); }
EXPORT void SetOwnersEmailIDFromPrefs(const char *emailId) { put("pref:ADMINEMAILID", emailId); }
EXPORT void SetTheAccountEmailID(const char *emailId) { put("AccountEmailID", emailId); }

EXPORT void GetTheAdminEmailID(char **adminEmailId)
{
	char *v = get("pref:ADMINEMAILID");
	free(*adminEmailId); /* an in/out string: the callee frees the one it replaces */
	*adminEmailId = v ? v : setting("AdminEmailID");
}

/* ---- imports: refused unless the XML is the list the library sends. The company keeps every accepted
 * list: "import:KIND" is the last, "saved:KIND:N" (N from 1) each one, "saved:KIND:N:type" an item list's type. ---- */
static int import(const char *what, const char *root, const char *xml, const char *type)
{
	if (!xml_root_is(xml, root)) return 1;
	put2("import:", what, xml);
	char key[64], n[16];
	snprintf(key, sizeof key, "saved:%s", what);
	char *count = get(key);
	snprintf(n, sizeof n, "%d", (count ? atoi(count) : 0) + 1);
	free(count);
	put(key, n);
	snprintf(key, sizeof key, "saved:%s:%s", what, n);
	put(key, xml);
	if (type) { strcat(key, ":type"); put(key, type); }
	return 0;
}

EXPORT int QBImportContacts(const char *xml) { return import("contacts", "Contacts", xml, NULL); }
EXPORT int QBImportAccounts(const char *xml) { return import("accounts", "QBAccountsAdd", xml, NULL); }

EXPORT int QBImportItems(const char *xml, int rbType)
{
	char n[16];
	snprintf(n, sizeof n, "%d", rbType);
	if (import("items", "Items", xml, n)) return 1;
	put("import:itemsType", n);
	return 0;
}

/* ---- commands and browsers ---- */
static int command(const char *what, const char *cmd)
{
	if (!cmd || !*cmd) return 1;
	last(what, cmd);
	return 0;
}

EXPORT int StartWorksExecuteQBCommand(const char *cmd) { return command("command", cmd); }
EXPORT int StartWorksExecuteQBCommandDelayed(const char *cmd) { return command("command", cmd); }
EXPORT int StartWorksLaunchBrowser(const char *url) { return command("browser", url); }
EXPORT int StartWorksCustomSalesForm(void) { return command("command", "CustomSalesForm"); }
EXPORT int QBLaunchPadWin(void) { return command("command", "LaunchPad"); }
EXPORT int StartWorksWin(void) { return command("command", "StartWorks"); }
EXPORT void QBSetupChecksReminder(void) { last("command", "SetupChecksReminder"); }
EXPORT void getData(void) { last("command", "getData"); }
EXPORT void ShowQBMessageWithLink(const char *msg) { last("message", msg); }
EXPORT void LaunchCustomBrowserForRSL(const char *url, const char *browser) { (void)browser; last("browser", url); }
EXPORT void OpenURLinQBBrowser(const char *url) { last("browser", url); }
EXPORT void OpenURLinWPFBrowser(const char *url) { last("browser", url); }
EXPORT void HideLoginIconOnSuccessfulSignin(void) { last("loginIcon", "hidden"); }
EXPORT void *GetQBMainWindow(void) { return NULL; /* the stand-in has no window */ }
/* wininet.dll's connection check, for machines without it: [Host] Online (4-byte BOOL). */
EXPORT int InternetGetConnectedState(int *flags, int reserved) { (void)reserved; if (flags) *flags = 0; return flag("Online"); }

/* ---- tracking ---- */
EXPORT void TrackFormObjEvent(uint64_t code) { char n[32]; snprintf(n, sizeof n, "%llu", (unsigned long long)code); track("FormObjEvent", n); }
EXPORT void PAAFEventTracker(unsigned int code) { char n[16]; snprintf(n, sizeof n, "%u", code); track("PAAFEvent", n); }
EXPORT void TrackLoginSync(const char *s) { track("LoginSync", s); }
EXPORT void TrackUserSelection(const char *s) { track("UserSelection", s); }
EXPORT void TrackOAuth2Info(const char *s) { track("OAuth2Info", s); }
EXPORT void TrackESDScreenEventsMsg(const char *s) { track("ESDScreenEvents", s); }
EXPORT void TrackOIIRealmMerge(const char *s) { track("OIIRealmMerge", s); }
EXPORT void TrackROAE(const char *s) { track("ROAE", s); }
EXPORT void ECommerceTracking(const char *event, const char *action, const char *accessPoint)
{
	char *m = malloc(strlen(event ? event : "") + strlen(action ? action : "") + strlen(accessPoint ? accessPoint : "") + 3);
	sprintf(m, "%s|%s|%s", event ? event : "", action ? action : "", accessPoint ? accessPoint : "");
	track("ECommerce", m);
	free(m);
}

/* ---- payments values set by the interview ---- */
EXPORT void SetPaafStatusFromESI(short s) { char n[8]; snprintf(n, sizeof n, "%d", s); put("set:QPaafStatus", n); }
EXPORT short GetQPaafStatus(void) { return (short)number("QPaafStatus"); }
EXPORT void SetIPNPaymentInfoFromESI(short s) { char n[8]; snprintf(n, sizeof n, "%d", s); put("IPNPaymentInfo", n); }
EXPORT void SetIpnEmail(const char *email) { put("IpnEmail", email); }
EXPORT void SetPaafMerchantOrderID(long long id) { char n[32]; snprintf(n, sizeof n, "%lld", id); put("PaafMerchantOrderID", n); }
EXPORT void SetMerchantOrderID(const char *id) { put("MerchantOrderID", id); }

/* ---- what only the host knows: the settings file ---- */
EXPORT char *GetFlavor(void) { return setting("Flavor"); }
EXPORT char *GetSKU(void) { return setting("SKU"); }
EXPORT char *GetDefaultFilePath(void) { return path_setting("Host", "DefaultFilePath"); }
EXPORT char *GetRealmId(void) { return setting("RealmId"); }
EXPORT char *GetIPPEmail(void) { return setting("IPPEmail"); }
EXPORT char *GetMasterAccountId(void) { return setting("MasterAccountId"); }
EXPORT char *GetCompanyFileAuthId(void) { return setting("AuthId"); }
EXPORT char *GetIAMUserId(void) { return setting("IAMUserId"); }
EXPORT char *GetMMAUserIdOfRealm(void) { return setting("MMAUserId"); }
EXPORT char *GetSPAStatus(void) { return setting("SPAStatus"); }
EXPORT char *GetOCDableAWSMigrationUrl(const char *context) { (void)context; return setting("AWSMigrationUrl"); }
EXPORT char *GetSBSSettingsFor(const char *name) { return setting_in("SBS", name ? name : ""); }
EXPORT bool IsAdminUser(void) { return flag("AdminUser"); }
EXPORT bool IsPaaFEnabled(void) { return flag("PaaFEnabled"); }
EXPORT bool IsMASEnable(void) { return flag("MASEnabled"); }
EXPORT bool UserHasMAS(void) { return flag("UserHasMAS"); }
EXPORT bool UserHasKeyEnterCheckService(void) { return flag("KeyEnterCheckService"); }
EXPORT bool UserHasCheckScanService(void) { return flag("CheckScanService"); }
EXPORT bool IsSingleLicense(void) { return flag("SingleLicense"); }
EXPORT bool CanShowIPPWindow(void) { return flag("CanShowIPPWindow"); }
EXPORT bool IsSupportedSKUForEcosysytem(void) { return flag("SupportedSKUForEcosystem"); }
EXPORT bool IsDataSyncSetupComplete(void) { return flag("DataSyncSetupComplete"); }
EXPORT bool IsSampleCompanyFile(void) { return flag("SampleCompanyFile"); }
EXPORT bool OIIDuringCreateCompany(void) { return flag("OIIDuringCreateCompany"); }
EXPORT bool IsGuestUserWorkflowDisabledFromDCE(void) { return flag("GuestUserWorkflowDisabled"); }
EXPORT bool CheckIdentityManagerOAuthTokensExist(void) { return flag("OAuthTokensExist"); }
EXPORT int getOIINonAdminSkipCount(void) { return number("OIINonAdminSkipCount"); }
/* The back office records a skip only for frequency "1"; the count is what getOIINonAdminSkipCount reads. */
EXPORT void UpdateOIISkipCount(const char *userId, const char *frequency)
{
	char buf[16];
	(void)userId;
	if (frequency && strcmp(frequency, "1") == 0) {
		snprintf(buf, sizeof buf, "%d", number("OIINonAdminSkipCount") + 1);
		HostSet("OIINonAdminSkipCount", buf);
	}
}

/* The host reads its settings afresh for the interview; false when it has none. */
EXPORT bool QuickSetupInitializeMiscFields(void)
{
	char *p = settings_path();
	FILE *f = fopen(p, "r");
	free(p);
	if (f) fclose(f);
	return f != NULL;
}

/* Text of the addendum file named in [ADR]; NULL when the host has none. */
EXPORT char *GetADRContent(const char *file)
{
	char *name = setting_in("ADR", file ? file : "");
	if (!*name) { free(name); return NULL; }
	free(name);
	char *path = path_setting("ADR", file), *text = NULL;
	FILE *f = fopen(path, "rb");
	free(path);
	if (!f) return NULL;
	fseek(f, 0, SEEK_END);
	long n = ftell(f);
	fseek(f, 0, SEEK_SET);
	text = malloc(n + 1);
	text[fread(text, 1, n, f)] = 0;
	fclose(f);
	return text;
}

EXPORT bool GetQBInstalledEmailId(const char *license, char **userId)
{
	char *v = setting_in("InstalledEmail", license ? license : "");
	if (!*v) { free(v); return false; }
	*userId = v;
	return true;
}

EXPORT void GetQBInfoPrivateProfileString(const char *section, const char *key, char **value)
{
	char *p = settings_path();
	*value = ini_read(p, section ? section : "", key ? key : "");
	free(p);
}

EXPORT void DeleteString(char *s) { free(s); }

/* ---- ace variables and expressions ([AceVariables]); an expression here is one variable's name ---- */
EXPORT char *GetAceVariableValue(const char *name) { return setting_in("AceVariables", name ? name : ""); }
EXPORT bool EvaluateAceExpression(const char *expr)
{
	char *v = setting_in("AceVariables", expr ? expr : "");
	bool r = !strcmp(v, "1") || !strcasecmp(v, "true");
	free(v);
	return r;
}
EXPORT void ShowBubbleUnderHelpMenu(void) { last("bubble", "HelpMenu"); }

/* ---- ini files of the host's data folder ---- */
EXPORT char *GetQBDataFolder(void)
{
	char *v = setting("QBDataFolder");
	if (!*v) { free(v); return settings_dir(); }
	free(v);
	v = path_setting("Host", "QBDataFolder");
	if (v[strlen(v) - 1] != '/') { v = realloc(v, strlen(v) + 2); strcat(v, "/"); }
	return v;
}

EXPORT int WritePrivateProfileString(const char *section, const char *key, const char *value, const char *file)
{
	return ini_write(file, section, key, value);
}

EXPORT int GetPrivateProfileString(const char *section, const char *key, const char *def, char *ret, int size, const char *file)
{
	if (size <= 0) return 0;
	char *v = ini_read(file, section ? section : "", key ? key : "");
	snprintf(ret, size, "%s", v ? v : def ? def : "");
	free(v);
	return (int)strlen(ret);
}

/* ---- RealmMgmt.DLL: sign-in reminder settings (bool results are 4-byte BOOLs except OnlyLimitedSkipForAdmin) ---- */
EXPORT int GetSomeoneElseRemindMeDays(void) { return number("SomeoneElseRemindMeDays"); }
EXPORT int GetTotalSkipDays(int status) { (void)status; return number("TotalSkipDays"); }
EXPORT bool OnlyLimitedSkipForAdmin(void) { return flag("OnlyLimitedSkipForAdmin"); }
EXPORT int IsOIIRealmMgmtEnabled(void) { return flag("OIIRealmMgmtEnabled"); }
CEXPORT int IsRealmReclaimEnabled(void) { return flag("RealmReclaimEnabled"); }
CEXPORT int preConditionChecksForRealmReClaim(void) { return flag("RealmReclaimPreConditions"); }
CEXPORT int isReLoginEnabled(void) { return flag("ReLoginEnabled"); }
CEXPORT int IsRealmCleanUpEnabled(void) { return flag("RealmCleanUpEnabled"); }
CEXPORT int IspreroSkuStateEnabled(void) { return flag("PreroSkuStateEnabled"); }
CEXPORT void CheckAndUpdateQBDTGrant(void) { last("command", "CheckAndUpdateQBDTGrant"); }
CEXPORT void setReLoginState(const char *s) { put("ReLoginState", s); }

/* The workflow comes back as a BSTR: UTF-16 text preceded by its byte length, allocated the way the
 * runtime frees it (SysAllocString on Windows, 8 bytes ahead of the text elsewhere). The incoming one is freed here. */
EXPORT void GetSourceWorkflow(uint16_t **bstr)
{
#ifdef _WIN32
	SysFreeString((BSTR)*bstr);
#else
	if (*bstr) free((char *)*bstr - 8);
#endif
	char *v = setting("SourceWorkflow");
	size_t n = strlen(v);
#ifdef _WIN32
	uint16_t *text = (uint16_t *)SysAllocStringLen(NULL, (UINT)n);
#else
	char *block = malloc(8 + 2 * n + 2);
	uint16_t *text = (uint16_t *)(block + 8);
	*(uint32_t *)(block + 4) = (uint32_t)(2 * n);
#endif
	for (size_t i = 0; i <= n; i++) text[i] = (unsigned char)v[i];
	free(v);
	*bstr = text;
}
