# Stand-in for the IDE (Teltarex Studio host): the framework's interface script that the ASF data
# provider (006) runs in IronPython. The framework content is not part of this program; this script
# serves the facade, extension, database and module members that the IDE's extensions call, over
# the small module database of an extension folder (extension.xml and the asf.xml files below it).
# Only builtins and .NET are used, so no Python library folder is needed.
import clr
clr.AddReference("System.Xml.Linq")
from System.IO import Directory, File, Path, SearchOption
from System.Xml.Linq import XElement, XName


def _x(name):
    return XName.Get(name)


def _attr(element, name, default=None):
    attribute = element.Attribute(_x(name))
    return attribute.Value if attribute is not None else default


# A <build> entry names its kind by type and subtype, as the FDK's asf.xml model writes them.
_SUBTYPE_KINDS = {("header-file", "api"): "api-header-file", ("library", "user"): "user-library",
                  ("library", "compiler"): "compiler-library", ("linker-config", "script"): "linker-script"}


def _kind(build):
    build_type, subtype = _attr(build, "type"), _attr(build, "subtype")
    if not subtype:
        return build_type
    return _SUBTYPE_KINDS.get((build_type, subtype), build_type + "-" + subtype)


def _join(base, relative):
    """Joins two '/' paths and folds '.' and '..', e.g. ('common/gpio', '../utils') gives 'common/utils'."""
    parts = []
    for part in (base + "/" + relative).replace("\\", "/").split("/"):
        if part == "" or part == ".":
            continue
        if part == ".." and parts:
            parts.pop()
            continue
        parts.append(part)
    return "/".join(parts)


# Build item kinds: the kind of a <build> entry (see _kind), and whether its value is a path relative
# to the asf.xml that declares it (returned relative to the extension root).
class BuildInclude(object):
    tag, is_path = "include-path", True
class BuildC(object):
    tag, is_path = "c-source", True
class BuildLinkerScript(object):
    tag, is_path = "linker-script", True
class BuildAssembly(object):
    tag, is_path = "asm-source", True
class BuildHeader(object):
    tag, is_path = "header-file", True
class BuildModuleConfigRequiredHeaderFile(object):
    tag, is_path = "module-config-required-header-file", False
class BuildModuleConfigPath(object):
    tag, is_path = "module-config-path", True
class BuildApiHeader(object):
    tag, is_path = "api-header-file", True
class BuildUserLibrary(object):
    tag, is_path = "user-library", True
class BuildCompilerLibrary(object):
    tag, is_path = "compiler-library", False
class BuildDefine(object):
    tag, is_path = "define", False
class BuildDistributeLicense(object):
    tag, is_path = "distribute-license", True
class BuildDistributeFile(object):
    tag, is_path = "distribute-file", True
class BuildDistributeUserFile(object):
    tag, is_path = "distribute-user-file", True


class Configuration(object):
    """Configuration values (config name -> chosen value) of a module and what it requires."""
    def __init__(self):
        self.config = {}

    def set_config(self, name, value):
        self.config[name] = value

    def get_config(self, name):
        return self.config.get(name)


class Attrib(object):
    def __init__(self, element):
        self._element = element

    def get_attribute(self, name):
        return self._element.Attribute(_x(name))


class SubElement(object):
    def __init__(self, element):
        self.tag = element.Name.LocalName
        self.attrib = Attrib(element)


class Mcu(object):
    def __init__(self, element):
        self.name = _attr(element, "name").lower()
        self.groups = [g.strip() for g in _attr(element, "groups", "").split(",") if g.strip()]
        self.doc_arch = _attr(element, "doc-arch", "")

    def get_group_map(self):
        """The device name, then its groups from the nearest to the widest."""
        return [self.name] + self.groups

    def get_doc_arch(self):
        return self.doc_arch


class Element(object):
    """A database entry: module, selector or board, read from an asf.xml."""
    def __init__(self, extension, element, base, fromfile):
        self.extension = extension
        self._element = element
        self._base = base
        self.fromfile = fromfile
        self.id = _attr(element, "id")
        self.caption = _attr(element, "caption", self.id)
        self.type = _attr(element, "type")
        self.children = []
        self._selected = None
        self._configuration = None

    @property
    def PythonType(self):
        return type(self)

    def get_description_summary_text(self):
        description = self._element.Element(_x("description"))
        return description.Value.strip() if description is not None else ""

    def get_help_url(self, doc_arch=None):
        return self._url("help", doc_arch)

    def get_quick_start_url(self, doc_arch=None):
        return self._url("quick-start", doc_arch)

    def _url(self, name, doc_arch):
        url = _attr(self._element, name)
        if url is not None and doc_arch:
            url = url.replace("{arch}", doc_arch)
        return url

    def _get_property(self, name):
        return _attr(self._element, name)

    def get_sub_elements(self, tag):
        return [SubElement(e) for e in self._element.Elements(_x(tag))]

    def get_device_support(self):
        return [_attr(e, "value").lower() for e in self._element.Elements(_x("device-support"))]

    def supports(self, mcu):
        support = self.get_device_support()
        groups = mcu.get_group_map()
        return not support or any(s in groups for s in support)

    def has_subids(self):
        return False

    def get_configuration(self):
        if self._configuration is None:
            self._configuration = Configuration()
        return self._configuration

    def _get_configuration_from_element(self):
        return self.get_configuration()

    def get_config(self, name):
        return self.get_configuration().get_config(name)

    def _direct_prerequisites(self):
        result = []
        for require in self._element.Elements(_x("require")):
            idref = _attr(require, "idref")
            item = self.extension.get_database().lookup_by_id(idref)
            if item is None:
                raise Exception("%s requires %s, which is not in the database" % (self.id, idref))
            result.append(item)
        return result

    def get_prerequisites(self, recursive):
        result = []
        pending = list(self._direct_prerequisites())
        while pending:
            item = pending.pop(0)
            if item in result or item is self:
                continue
            result.append(item)
            if recursive:
                pending.extend(item._direct_prerequisites())
        return result

    def get_prerequisite_ids(self, recursive):
        return [item.id for item in self.get_prerequisites(recursive)]

    def _resolve(self, configuration, mcu):
        if not self.supports(mcu):
            raise Exception("%s does not support the device %s" % (self.id, mcu.name))

    def resolve_all_selections(self, configuration, mcu):
        """Makes the selections of this entry and of all it requires for the configuration and the
        device; throws when one of them cannot be made."""
        done = []
        pending = [self]
        while pending:
            item = pending.pop(0)
            if item in done:
                continue
            done.append(item)
            item._resolve(configuration, mcu)
            pending.extend(item._direct_prerequisites())

    def get_build(self, build_type, toolchain, recursive=False):
        """The build items of one kind for the toolchain: paths relative to the extension root, a
        (name, value) pair for defines; with recursive, those of all required entries too."""
        result = []
        for item in [self] + (self.get_prerequisites(True) if recursive else []):
            for build in item._element.Elements(_x("build")):
                if _kind(build) != build_type.tag:
                    continue
                build_toolchain = _attr(build, "toolchain")
                if build_toolchain and build_toolchain.lower() != toolchain.lower():
                    continue
                if build_type is BuildDefine:
                    value = (_attr(build, "name"), _attr(build, "value", ""))
                elif build_type.is_path:
                    value = _join(item._base, _attr(build, "value"))
                else:
                    value = _attr(build, "value")
                if value not in result:
                    result.append(value)
        return result


class Module(Element):
    pass


class Board(Element):
    @property
    def vendor(self):
        return _attr(self._element, "vendor", "")


class Selector(Element):
    """An entry that stands for one of its child modules."""
    def __init__(self, extension, element, base, fromfile):
        Element.__init__(self, extension, element, base, fromfile)
        self.children = [Module(extension, e, base, fromfile) for e in element.Elements(_x("module"))]
        if self.type is None and self.children:
            self.type = self.children[0].type

    def supports(self, mcu):
        return Element.supports(self, mcu) and any(child.supports(mcu) for child in self.children)

    def _direct_prerequisites(self):
        return Element._direct_prerequisites(self) + ([self._selected] if self._selected is not None else [])

    def _resolve(self, configuration, mcu):
        Element._resolve(self, configuration, mcu)
        self._selected = self._select(configuration, mcu)
        if self._selected is None:
            raise Exception("%s has no selection for the device %s" % (self.id, mcu.name))


class SelectByDevice(Selector):
    def _select(self, configuration, mcu):
        for child in self.children:
            if child.supports(mcu):
                return child
        return None


class SelectByConfig(Selector):
    @property
    def name(self):
        return _attr(self._element, "name")

    def has_subids(self):
        return len(self.children) > 0

    def get_subids(self, only_supported=False, mcu=None):
        """The option values, the part of each child id after '#'."""
        return [child.id.split("#", 1)[1] for child in self.children
                if not only_supported or mcu is None or child.supports(mcu)]

    def get_configuration(self):
        configuration = Element.get_configuration(self)
        if configuration.get_config(self.name) is None and self._get_property("default") is not None:
            configuration.set_config(self.name, self._get_property("default"))
        return configuration

    def _select(self, configuration, mcu):
        value = configuration.get_config(self.name) if configuration is not None else None
        if value is None:
            value = self.get_configuration().get_config(self.name)
        for child in self.children:
            if child.id.split("#", 1)[1] == value and child.supports(mcu):
                return child
        return None


class Project(Element):
    """An example project or board template: what it requires, its configuration values, toolchain
    settings and build events."""
    def get_configuration(self):
        if self._configuration is None:
            self._configuration = Configuration()
            for config in self._element.Elements(_x("config")):
                self._configuration.set_config(_attr(config, "name"), _attr(config, "value"))
        return self._configuration


class _ListItemsDict(dict):
    """A dict whose items() is a list, as its callers index and count it."""
    def items(self):
        return list(dict.items(self))


class ProjectGenerator(object):
    """What creating an example project brings into the new project: each file with its place
    there, include paths, defines, toolchain settings, build events and framework configuration."""
    def __init__(self, project):
        self.project = project
        self.project_toolchain_settings = {}
        self.project_build_events = {}
        self._toolchain = _attr(project._element, "toolchain", "avrgcc")
        self._toolchain_config = {}
        self._items = []

    def _mcu(self):
        extension = self.project.extension
        device = _attr(self.project._element, "device")
        if device:
            return extension.get_mcu(device)
        series = _attr(self.project._element, "device-series")
        for name in extension._facade.get_all_mcus():
            if series in extension.get_mcu(name).get_group_map():
                return extension.get_mcu(name)
        return None

    def _get_project_data(self):
        """Resolves the project's selections for its device and reads its settings."""
        self.project.resolve_all_selections(self.project.get_configuration(), self._mcu())
        self._items = [self.project] + self.project.get_prerequisites(True)
        for setting in self.project._element.Elements(_x("toolchain-setting")):
            configuration = _attr(setting, "configuration")
            target = self._toolchain_config if configuration is None else self.project_toolchain_settings.setdefault(configuration, {})
            target[_attr(setting, "name")] = _attr(setting, "value")
        for event in self.project._element.Elements(_x("build-event")):
            self.project_build_events.setdefault(_attr(event, "configuration"), {})[_attr(event, "type")] = _attr(event, "value")

    def _is_user_code(self, item):
        return isinstance(item, Project) or item.type == "application"

    def _destination(self, item, path):
        """Project and application files go to src, configuration headers to src/config, the
        framework's files to src/<shortname> in their folder structure."""
        name = path.split("/")[-1]
        if self._is_user_code(item):
            return "src/" + name
        if name in item.get_build(BuildModuleConfigRequiredHeaderFile, self._toolchain, False):
            return "src/config/" + name
        return "src/" + item.extension.shortname + "/" + path

    def get_build_from_export(self, build_type):
        """Names, include folders and defines as a list; files as source -> [destination, owner, source]."""
        listed = build_type is BuildInclude or not build_type.is_path
        result = [] if listed else {}
        for item in self._items:
            for value in item.get_build(build_type, self._toolchain, False):
                if build_type is BuildInclude:
                    value = "src" if self._is_user_code(item) else "src/" + item.extension.shortname + "/" + value
                if listed:
                    if value not in result:
                        result.append(value)
                elif value not in result:
                    result[value] = [self._destination(item, value), item, value]
        return result

    def get_compile_files(self):
        files = self.get_build_from_export(BuildC)
        files.update(self.get_build_from_export(BuildAssembly))
        return files

    def get_toolchain_configuration(self):
        return (self._toolchain, self._toolchain_config)

    def _get_api_modules_files(self, modules):
        result = _ListItemsDict()
        for module in modules:
            headers = module.get_build(BuildApiHeader, self._toolchain, False)
            if headers:
                result[module.id] = headers
        return result

    def _generate_asf_header_content(self, modules, template_file):
        return self.project.extension.get_asf_h_content(self._toolchain, modules if modules is not None else self._items, template_file)

    def get_framework_config(self):
        """The framework-data of the new project: the project, its modules as options, its
        configuration values, the files it imports and the extensions they come from."""
        uuid = self.project.extension.uuid
        options = XElement(_x("options"))
        for item in self.project.get_prerequisites(False):
            option = XElement(_x("option"))
            option.SetAttributeValue(_x("id"), item.id)
            option.SetAttributeValue(_x("value"), "Add")
            option.SetAttributeValue(_x("config"), item.get_configuration().get_config(item.name) if isinstance(item, SelectByConfig) else None)
            option.SetAttributeValue(_x("content-id"), uuid)
            options.Add(option)
        configurations = XElement(_x("configurations"))
        for key, value in sorted(self.project.get_configuration().config.items()):
            configuration = XElement(_x("configuration"))
            for name, text in [("key", key), ("value", value), ("default", value), ("content-id", uuid)]:
                configuration.SetAttributeValue(_x(name), text)
            configurations.Add(configuration)
        project = XElement(_x("project"))
        for name, text in [("id", self.project.id), ("value", "Add"), ("content-id", uuid)]:
            project.SetAttributeValue(_x(name), text)
        files, dependencies, extensions = XElement(_x("files")), XElement(_x("dependencies")), [self.project.extension]
        for kind in [BuildC, BuildAssembly, BuildHeader, BuildLinkerScript, BuildUserLibrary, BuildDistributeFile, BuildDistributeUserFile]:
            for destination, item, source in self.get_build_from_export(kind).values():
                file = XElement(_x("file"))
                for name, text in [("path", destination), ("framework", ""), ("version", item.extension.version),
                                   ("source", source), ("changed", "False"), ("content-id", item.extension.uuid)]:
                    file.SetAttributeValue(_x(name), text)
                files.Add(file)
                if item.extension not in extensions:
                    extensions.append(item.extension)
        for extension in extensions:
            dependency = XElement(_x("content-extension"))
            for name, text in [("eid", extension.uuid.lower()), ("uuidref", extension.uuid), ("version", extension.version)]:
                dependency.SetAttributeValue(_x(name), text)
            dependencies.Add(dependency)
        return XElement(_x("framework-data"), options, configurations, files, project, dependencies).ToString()


_KINDS = {"module": Module, "select-by-device": SelectByDevice, "select-by-config": SelectByConfig, "board": Board}


class Database(object):
    """All entries of the asf.xml files below an extension folder."""
    def __init__(self, extension):
        self.extension = extension
        self.items = {}
        self.top_level = []
        self.boards = []
        self.mcus = {}
        self.projects = []
        self.errors = []
        root = extension.root
        for path in sorted(Directory.GetFiles(root, "asf.xml", SearchOption.AllDirectories)):
            base = _join("", Path.GetDirectoryName(path)[len(root):])
            for element in XElement.Load(path).Elements():
                tag = element.Name.LocalName
                if tag == "mcu":
                    mcu = Mcu(element)
                    self.mcus[mcu.name] = mcu
                elif tag == "project":
                    self.projects.append(Project(extension, element, base, path))
                elif tag in _KINDS:
                    item = _KINDS[tag](extension, element, base, path)
                    for entry in [item] + item.children:
                        if entry.id in self.items:
                            self.errors.append("%s: the id %s is declared twice" % (path, entry.id))
                        self.items[entry.id] = entry
                    (self.boards if tag == "board" else self.top_level).append(item)

    def lookup_by_id(self, id):
        return self.items.get(id)

    def iter_boards(self):
        return list(self.boards)

    def sanity_check(self, verbose=False):
        """Errors of the database: ids declared twice, unknown requirements, selectors without
        options or with a default that is no option, and build files missing on disk."""
        errors = list(self.errors)
        for item in self.items.values():
            try:
                item._direct_prerequisites()
            except Exception as e:
                errors.append(str(e))
            if isinstance(item, Selector) and not item.children:
                errors.append("%s has no modules to select from" % item.id)
            if isinstance(item, SelectByConfig) and item._get_property("default") not in item.get_subids():
                errors.append("%s: the default %s is not one of its options" % (item.id, item._get_property("default")))
            for build in item._element.Elements(_x("build")):
                kind = [k for k in _BUILD_KINDS if k.tag == _kind(build)]
                if kind and kind[0].is_path and kind[0] is not BuildInclude and kind[0] is not BuildModuleConfigPath:
                    path = _join(item._base, _attr(build, "value"))
                    if not File.Exists(Path.Combine(self.extension.root, path)):
                        errors.append("%s: the file %s does not exist" % (item.id, path))
        return errors


_BUILD_KINDS = [BuildInclude, BuildC, BuildLinkerScript, BuildAssembly, BuildHeader, BuildModuleConfigRequiredHeaderFile,
                BuildModuleConfigPath, BuildApiHeader, BuildUserLibrary, BuildCompilerLibrary, BuildDefine,
                BuildDistributeLicense, BuildDistributeFile, BuildDistributeUserFile]


class Extension(object):
    """An extension folder: extension.xml and its module database."""
    def __init__(self, root, facade):
        self.root = Path.GetFullPath(root).rstrip("/\\")
        self._facade = facade
        self._database = None
        element = XElement.Load(Path.Combine(self.root, "extension.xml")).Element(_x("extension"))
        self.uuid = _attr(element, "uuid")
        self.version = _attr(element, "version")
        self.org = _attr(element, "org", "")
        self.shortname = _attr(element, "shortname", "")
        self.fullname = _attr(element, "fullname", self.shortname)
        description = element.Element(_x("description"))
        self.description = description.Value.strip() if description is not None else ""
        author = element.Element(_x("author"))
        self.author_name = _attr(author, "name", self.org) if author is not None else self.org
        self.dependencies = [(_attr(d, "uuid"), _attr(d, "version")) for d in element.Elements(_x("dependency"))]

    def get_database(self):
        if self._database is None:
            self._database = Database(self)
        return self._database

    def get_mcu(self, name):
        mcu = self.get_database().mcus.get(name.lower())
        return mcu if mcu is not None else self._facade.get_mcu(name)

    def get_boards(self, device):
        return [board for board in self.get_database().boards if device.lower() in board.get_device_support()]

    def get_items_for_mcu(self, mcu, types=None):
        """The top-level modules and selectors for the device, of the given types if any."""
        types = [str(t) for t in types] if types is not None else None
        return [item for item in self.get_database().top_level
                if item.supports(mcu) and (types is None or item.type in types)]

    def get_all_modules_and_selectors(self, mcu_name, excluded_types=None):
        """All modules and selectors, nested ones too, for the device, less the excluded types."""
        excluded = [str(t) for t in excluded_types] if excluded_types is not None else []
        mcu = self.get_mcu(mcu_name)
        if mcu is None:
            raise Exception("The device %s is unknown" % mcu_name)
        return [item for item in self.get_database().items.values()
                if not isinstance(item, Board) and item.supports(mcu) and item.type not in excluded]

    def get_asf_h_content(self, toolchain, modules, template_file):
        """The asf.h text: the template with one #include per API header of the given modules."""
        headers = []
        for module in modules:
            for header in module.get_build(BuildApiHeader, toolchain, False):
                name = header.split("/")[-1]
                if name not in headers:
                    headers.append(name)
        includes = "\n".join("#include <%s>" % h for h in sorted(headers))
        return File.ReadAllText(template_file).replace("%INCLUDES%", includes)

    def get_dependency_by_uuid(self, uuid):
        for dep_uuid, dep_version in self.dependencies:
            if dep_uuid == uuid:
                return self._facade.find_extension(dep_uuid, dep_version)
        return None

    def get_generator_from_project_id(self, project_id):
        for project in self.get_database().projects:
            if project.id == project_id:
                return ProjectGenerator(project)
        return None

    def get_missing_dependencies(self):
        """The (uuid, version) of each dependency that is not registered."""
        return [d for d in self.dependencies if self._facade.find_extension(d[0], d[1]) is None]


class ExtensionManager(object):
    def __init__(self, facade):
        self._facade = facade
        self.extensions = []

    def load_extension(self, path, parent=None, quiet=True):
        """Reads the extension in a folder, or in the folder of the given extension.xml."""
        return Extension(path if Directory.Exists(path) else Path.GetDirectoryName(path), self._facade)


class PythonFacade(object):
    """The entry point: the extensions registered from the given folders."""
    def __init__(self, extension_dirs):
        self.ext_manager = ExtensionManager(self)
        for path in extension_dirs:
            self.load_and_register_extension(path, None, True)

    def load_and_register_extension(self, path, parent=None, quiet=True):
        extension = self.ext_manager.load_extension(path, parent, quiet)
        known = self.find_extension(extension.uuid, extension.version)
        if known is not None:
            return known
        self.ext_manager.extensions.append(extension)
        return extension

    def unregister_extension(self, uuid, version):
        self.ext_manager.extensions = [e for e in self.ext_manager.extensions
                                       if not (e.uuid.lower() == uuid.lower() and e.version.lower() == version.lower())]

    def find_extension(self, uuid, version=None):
        for extension in self.ext_manager.extensions:
            if extension.uuid.lower() == uuid.lower() and (not version or extension.version.lower() == version.lower()):
                return extension
        return None

    def get_extensions(self):
        return list(self.ext_manager.extensions)

    def get_all_mcus(self):
        names = []
        for extension in self.ext_manager.extensions:
            for name in sorted(extension.get_database().mcus.keys()):
                if name not in names:
                    names.append(name)
        return names

    def get_mcu(self, name):
        for extension in self.ext_manager.extensions:
            mcu = extension.get_database().mcus.get(name.lower())
            if mcu is not None:
                return mcu
        return None

    def generate_extension_cache_files(self, path):
        """Writes ExampleProjects.xml, the list of example projects and board templates, into the
        extension folder."""
        extension = self.ext_manager.load_extension(path)
        projects = XElement(_x("Projects"))
        for element in [p._element for p in extension.get_database().projects]:
            project = XElement(_x("Project"))
            for name, attribute in [("ProjectId", "id"), ("ProjectDevice", "device"), ("ProjectCaption", "caption"),
                                    ("ProjectName", "name"), ("ProjectHelpUrl", "help"),
                                    ("ProjectDeviceSeries", "device-series"), ("ProjectType", "type")]:
                project.Add(XElement(_x(name), _attr(element, attribute, "")))
            description = element.Element(_x("description"))
            project.Add(XElement(_x("ProjectDescription"), description.Value.strip() if description is not None else ""))
            if _attr(element, "board-vendor") is not None:
                project.Add(XElement(_x("ProjectBoardVendor"), _attr(element, "board-vendor")))
            categories = []
            for keyword in element.Elements(_x("keyword")):
                if _attr(keyword, "category") not in categories:
                    categories.append(_attr(keyword, "category"))
            for category in categories:
                keywords = XElement(_x("ProjectKeywords"), XElement(_x("Category"), category))
                for keyword in element.Elements(_x("keyword")):
                    if _attr(keyword, "category") == category:
                        keywords.Add(XElement(_x("Keyword"), keyword.Value))
                project.Add(keywords)
            projects.Add(project)
        projects.Save(Path.Combine(extension.root, "ExampleProjects.xml"))
