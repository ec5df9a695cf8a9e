-- The report database. Applied by ColumnKinds.GetConnection when the database file is new.

-- Validation: the rules and the taxonomy tables they run on.
create table validation_rule (rule_description text, rule_order integer, rule_code text, element_id text, parent_element text, target_element text, second_target_element text);
create table xbrl_schema (element_key text primary key, element_name text, period_type text, is_nillable integer, data_type text);
create table xbrl_script_data (element_key text, element_name text, structure_name text, period_type text, is_nillable integer);
create table xbrl_calculation (group_id integer, element_key text, weight real, is_total integer, structure_name text);
create table xbrl_structure (structure_name text, document_type integer);
create table element_scope (element_key text, structure_name text, entity_scope text, any_period integer);
create table reference_name (list_name text, element_key text);

-- Column trees and grid editing.
create table report (report_id integer primary key, report_name text, entity_scope text, owner_id text, sign_direction text, mode integer);
create table report_setting (report_id integer, fd_iconic_columns text);
create table report_row (report_id integer, fg_id integer, parent_of_fg_id integer, fg_description text, fg_tuple_id text, fg_tuple_code text, fg_concept_code text, fg_fyll_order integer, fg_dimension_order integer, fg_mem_concept_id text, fg_mem_label_id text, fg_mem_is_total text, fg_mem_member_of text, fg_column_for_dimension_count text, fg_value_type text, page_name text, language_code text);
create table page (page_id integer, parent_page_id integer, page_name text, title text, node_source text, is_selectable integer, is_heading integer);
create table column_layout (layout_id text, owner_id text, page_name text, layout_kind integer, language_code text, project_key text, column_name text, column_list text, node_list text, is_deleted integer);
create table comet (fg_column_for_dimension_count text, value_list text);
create table tuple_value (report_id integer, tuple_value text);
create table clone_value (report_id integer, clone_value text);
create table scale_factor (factor integer);
create table cell_value (report_id integer, project_key text, fg_id integer, fg_tuple_id text, fg_tuple_code text, column_name text, cell_value text, fg_mem_concept_id text, fg_mem_label_id text, primary key (report_id, project_key, fg_id, column_name));
