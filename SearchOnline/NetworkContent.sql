-- Schema of the network content database (NetworkContent.db in the content root of a network
-- installation). NetworkContentDatabase only reads it; an installer fills it.

-- The asset types and subtypes the files use: idx runs 0, 1, 2 ...; value is the number of
-- Providers.AssetType / Providers.AssetSubType.
CREATE TABLE asset_types (idx INTEGER PRIMARY KEY, value INTEGER NOT NULL);
CREATE TABLE asset_subtypes (idx INTEGER PRIMARY KEY, value INTEGER NOT NULL);

-- The folder tree; path is relative to the content root, with '/' between names ('' for the root).
CREATE TABLE folders (
    id INTEGER PRIMARY KEY,
    parent_id INTEGER REFERENCES folders(id),
    path TEXT NOT NULL UNIQUE COLLATE NOCASE);

-- subtype_idx is NULL for a file without a subtype; visible is 0 for a file that only searches
-- including non-browsable items return.
CREATE TABLE files (
    id INTEGER PRIMARY KEY,
    name TEXT NOT NULL,
    folder_id INTEGER NOT NULL REFERENCES folders(id),
    asset_type_idx INTEGER NOT NULL REFERENCES asset_types(idx),
    subtype_idx INTEGER REFERENCES asset_subtypes(idx),
    visible INTEGER NOT NULL DEFAULT 1,
    UNIQUE (folder_id, name));

CREATE TABLE keywords (
    file_id INTEGER NOT NULL REFERENCES files(id),
    lang TEXT NOT NULL,
    keyword TEXT NOT NULL);

-- kind: 0 template type, 1 template industry (NetworkContentDatabase.TemplateCategory).
CREATE TABLE template_categories (
    file_id INTEGER NOT NULL REFERENCES files(id),
    kind INTEGER NOT NULL,
    locale TEXT NOT NULL,
    name TEXT NOT NULL);

